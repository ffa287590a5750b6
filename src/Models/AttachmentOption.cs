namespace JalreVo.Models
{
    /// <summary>
    /// A picture answer of an add-on: a local path until uploaded, then the server's URL with
    /// IsUploaded set. It is saved inside the add-on's answers JSON and read back from there.
    /// </summary>
    public class AttachmentOption
    {
        public AttachmentOption(string path, bool isUploaded)
        {
            Path = path;
            IsUploaded = isUploaded;
        }

        public string Path { get; set; }

        public bool IsUploaded { get; set; }
    }
}
