// Stand-in for Xam.Plugin.Geolocator 4.x (Plugin.Geolocator, Plugin.Geolocator.Abstractions): the device's
// position is a device setting, MIROVIO_POSITION="lat,lon" (read at each call; default Accra, 5.6037,-0.1870).
using System;
using System.Globalization;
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

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    public interface IGeolocator
    {
        double DesiredAccuracy { get; set; }

        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false);
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        private static readonly IGeolocator Implementation = new DeviceGeolocator();

        public static IGeolocator Current => Implementation;
    }

    internal sealed class DeviceGeolocator : IGeolocator
    {
        private const string DefaultPosition = "5.6037,-0.1870";

        public double DesiredAccuracy { get; set; } = 100;

        /// <summary>
        /// The timeout, token and includeHeading arguments and DesiredAccuracy are ignored here,
        /// and the result is ready at once. The plug-in instead waits on the device's location
        /// service within the timeout and stops on cancellation.
        /// </summary>
        public Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? token = null, bool includeHeading = false)
        {
            var setting = Environment.GetEnvironmentVariable("MIROVIO_POSITION");
            if (string.IsNullOrWhiteSpace(setting))
            {
                setting = DefaultPosition;
            }
            var parts = setting.Split(',');
            if (parts.Length != 2
                || !double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude)
                || !double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude)
                || latitude < -90 || latitude > 90 || longitude < -180 || longitude > 180)
            {
                return Task.FromException<Position>(new InvalidOperationException(
                    "MIROVIO_POSITION must be \"latitude,longitude\", e.g. " + DefaultPosition + "; got \"" + setting + "\""));
            }
            return Task.FromResult(new Position(latitude, longitude));
        }
    }
}
