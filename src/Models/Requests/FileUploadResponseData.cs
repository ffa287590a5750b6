namespace JalreVo.Models.Requests
{
    /// <summary>
    /// What an upload returns: the new attachment's id (to delete it again) and its URL.
    /// </summary>
    public class FileUploadResponseData
    {
        public string Id { get; set; }

        public string Path { get; set; }
    }
}
