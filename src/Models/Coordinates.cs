namespace JalreVo.Models
{
    /// <summary>
    /// A place attachment's location. Stored by the server as this JSON in the attachment's Name,
    /// which PlacePreviewPage reads back.
    /// </summary>
    public class Coordinates
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}
