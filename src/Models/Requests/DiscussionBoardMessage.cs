namespace JalreVo.Models.Requests
{
    /// <summary>
    /// One message of a discussion board. MessageType is a DiscussionBoardMessageType value and
    /// picks the cell that shows it.
    /// </summary>
    public class DiscussionBoardMessage
    {
        public int MessageType { get; set; }

        public string Message { get; set; }

        public string PictureAttached { get; set; }

        public DiscussionBoardUser User { get; set; }
    }
}
