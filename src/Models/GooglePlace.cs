using System.Collections.Generic;

namespace JalreVo.Models
{
    /// <summary>
    /// Result of IGoogleMapsApiService.GetPlaces: the places whose name or address match the text.
    /// </summary>
    public class GooglePlaceAutoCompleteResult
    {
        public List<GooglePlaceAutoCompletePrediction> AutoCompletePlaces { get; set; } = new List<GooglePlaceAutoCompletePrediction>();
    }

    /// <summary>
    /// One suggestion; the search view shows its Description.
    /// </summary>
    public class GooglePlaceAutoCompletePrediction
    {
        public string Description { get; set; }

        public string PlaceId { get; set; }
    }

    /// <summary>
    /// Result of IGoogleMapsApiService.GetPlaceDetails.
    /// </summary>
    public class GooglePlace
    {
        public string Name { get; set; }

        public string Address { get; set; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }
}
