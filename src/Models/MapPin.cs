using Xamarin.Forms.GoogleMaps;

namespace JalreVo.Models
{
    /// <summary>
    /// The place picked on SelectPlacePage, handed back under the navigation key "Location".
    /// </summary>
    public class MapPin
    {
        public string Address { get; set; }

        public string Description { get; set; }

        public Position Position { get; set; }
    }
}
