/*
 * Calls the Places web service over one shared HttpClient and maps its JSON by hand. GetPlaces
 * turns autocomplete predictions into description and place id pairs, and GetPlaceDetails turns
 * one place id into a name, an address and a position. The caller's text and place id are
 * URL-escaped, and the API key is taken from Config.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using JalreVo.Helpers;
using JalreVo.Models;

namespace JalreVo.Services
{
    /// <summary>
    /// Place search through the maps provider's Places web service at Config.GooglePlacesApiUrl:
    /// suggestions for a text, then one place's name, address and position.
    /// </summary>
    public class GoogleMapsApiService : IGoogleMapsApiService
    {
        /// <summary>
        /// Static and shared by all instances and calls, so no client is created per request.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient();

        public async Task<GooglePlaceAutoCompleteResult> GetPlaces(string text)
        {
            // Each prediction keeps only its description and place_id, and the place_id is what
            // GetPlaceDetails takes next.
            var json = JObject.Parse(await Client.GetStringAsync($"{Config.GooglePlacesApiUrl}/maps/api/place/autocomplete/json?input={Uri.EscapeDataString(text)}&key={Config.GoogleMapApiKey}"));
            return new GooglePlaceAutoCompleteResult
            {
                AutoCompletePlaces = json["predictions"].Select(p => new GooglePlaceAutoCompletePrediction { Description = (string)p["description"], PlaceId = (string)p["place_id"] }).ToList()
            };
        }

        public async Task<GooglePlace> GetPlaceDetails(string placeId)
        {
            var json = JObject.Parse(await Client.GetStringAsync($"{Config.GooglePlacesApiUrl}/maps/api/place/details/json?placeid={Uri.EscapeDataString(placeId)}&key={Config.GoogleMapApiKey}"));
            // Latitude and longitude come from result.geometry.location and are cast from the JSON
            // numbers to double.
            var result = json["result"];
            return new GooglePlace
            {
                Name = (string)result["name"],
                Address = (string)result["formatted_address"],
                Latitude = (double)result["geometry"]["location"]["lat"],
                Longitude = (double)result["geometry"]["location"]["lng"]
            };
        }
    }
}
