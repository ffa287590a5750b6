namespace JalreVo.Models
{
    /// <summary>
    /// Result of IGoogleMapsApiService.GetPlaces. Nothing in the app reads its contents yet.
    /// </summary>
    public class GooglePlaceAutoCompleteResult
    {
    }

    /// <summary>
    /// Result of IGoogleMapsApiService.GetPlaceDetails. Nothing in the app reads its contents yet.
    /// </summary>
    public class GooglePlace
    {
    }
}
