/*
 * Gets one device position through the Geolocator plugin and keeps it in public fields. The
 * constructor starts listening. GetLatLong then requests a position, copies its coordinates into
 * PositionLatitude and PositionLongitude, and stops listening.
 */
using System;
using System.Threading.Tasks;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;

namespace EvneTec.Helpers
{
    public class GetLocation
    {
        #region Properties

        private IGeolocator geolocator;
        public double PositionLatitude;
        public double PositionLongitude;
        public string PositionStatus = string.Empty;

        #endregion
        #region CTor

        public GetLocation()
        {
            geolocator = CrossGeolocator.Current;
            // Arguments are a 20 second minimum interval, zero minimum distance, heading included
            // and no listener settings.
            geolocator.StartListeningAsync(TimeSpan.FromSeconds(20), 0, true, null);
        }

        #endregion

        #region Function
        /// <summary>
        /// If geolocation is unavailable or disabled, or the request throws, the coordinates keep
        /// their prior values (0 on a new instance). Only a throw sets PositionStatus, to Canceled,
        /// and listening is stopped in every case.
        /// </summary>
        public async Task GetLatLong()
        {
            geolocator.DesiredAccuracy = 100;

            if (geolocator.IsGeolocationAvailable && geolocator.IsGeolocationEnabled)
            {
                try
                {
                    var position = await geolocator.GetPositionAsync(TimeSpan.FromSeconds(20), null, true);

                    PositionLatitude = position.Latitude;
                    PositionLongitude = position.Longitude;
                }
                catch (Exception)
                {
                    PositionStatus = "Canceled";
                }
            }
            await geolocator.StopListeningAsync();
        }
        #endregion
    }
}
