/*
 * Place lookup: turn autocomplete text into candidate places, then fetch one place's details by
 * its id.
 */
using System.Threading.Tasks;
using JalreVo.Models;

namespace JalreVo.Services
{
    public interface IGoogleMapsApiService
    {
        Task<GooglePlaceAutoCompleteResult> GetPlaces(string text);
        Task<GooglePlace> GetPlaceDetails(string placeId);
    }
}
