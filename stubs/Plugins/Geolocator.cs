// Stand-in for Plugin.Geolocator (+ .Abstractions): written from the app's calls; not the real
// package. There is no GPS: the position is CrossGeolocator.CurrentPosition (set by a test or host;
// 0,0 until then).
using System;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }
    }

    public interface IGeolocator
    {
        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false);
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new GeolocatorImplementation();

        public static Position CurrentPosition { get; set; } = new Position(0, 0);
    }

    internal class GeolocatorImplementation : IGeolocator
    {
        public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
        {
            return Task.FromResult(CrossGeolocator.CurrentPosition);
        }
    }
}
