// Stand-in for Xam.Plugin.Geolocator (CrossGeolocator): a device whose position is the setting EVNETEC_POSITION "lat,long".
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class ListenerSettings { }

    public interface IGeolocator
    {
        double DesiredAccuracy { get; set; }
        bool IsGeolocationAvailable { get; }
        bool IsGeolocationEnabled { get; }
        Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false, ListenerSettings listenerSettings = null);
        Task<bool> StopListeningAsync();
        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false);
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new Geolocator();

        sealed class Geolocator : IGeolocator
        {
            static string Setting => Environment.GetEnvironmentVariable("EVNETEC_POSITION");

            public double DesiredAccuracy { get; set; } = 100;
            public bool IsGeolocationAvailable => !string.IsNullOrEmpty(Setting);
            public bool IsGeolocationEnabled => IsGeolocationAvailable;

            /// <summary>
            /// This stub starts nothing and raises no position updates; it only reports whether
            /// EVNETEC_POSITION is set. The plugin begins tracking the device instead.
            /// </summary>
            public Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false, ListenerSettings listenerSettings = null)
                => Task.FromResult(IsGeolocationAvailable);

            public Task<bool> StopListeningAsync() => Task.FromResult(true);

            /// <summary>
            /// This stub ignores timeout, token and includeHeading, which the plugin honours. It
            /// answers at once with only latitude and longitude filled.
            /// </summary>
            public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
            {
                var setting = Setting;
                if (string.IsNullOrEmpty(setting))
                    throw new InvalidOperationException("Geolocation is not available (EVNETEC_POSITION is not set).");
                var parts = setting.Split(',');
                return Task.FromResult(new Position
                {
                    Latitude = double.Parse(parts[0], CultureInfo.InvariantCulture),
                    Longitude = double.Parse(parts[1], CultureInfo.InvariantCulture),
                });
            }
        }
    }
}
