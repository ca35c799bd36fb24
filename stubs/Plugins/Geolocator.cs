// Stand-in for Plugin.Geolocator (CrossGeolocator): the position is the host's GPS fix
// (Android.Host.Settings.Gps, TALSAVEX_GPS); with no fix GetPositionAsync answers null.
using System;
using System.Threading.Tasks;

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

    public class PositionEventArgs : EventArgs
    {
        public PositionEventArgs(Position position) => Position = position;

        public Position Position { get; }
    }

    public interface IGeolocator
    {
        double DesiredAccuracy { get; set; }
        bool IsListening { get; }
        bool IsGeolocationEnabled { get; }
        Task<Position> GetPositionAsync(TimeSpan? timeout = null);
    }
}

namespace Plugin.Geolocator
{
    using Plugin.Geolocator.Abstractions;

    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new HostGeolocator();

        sealed class HostGeolocator : IGeolocator
        {
            public double DesiredAccuracy { get; set; } = 100;
            public bool IsListening => false;
            public bool IsGeolocationEnabled => true;

            public Task<Position> GetPositionAsync(TimeSpan? timeout = null)
            {
                var fix = Android.Host.Settings.Gps;
                return Task.FromResult(fix == null ? null : new Position(fix[0], fix[1]));
            }
        }
    }
}
