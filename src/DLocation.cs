namespace TalsaVex
{
    /// <summary>
    /// A GPS fix from Global.GetLocation. A failed fix keeps 0,0 and carries the reason in Message.
    /// </summary>
    public class DLocation
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Message { get; set; } = "";

        public DLocation()
        {
        }

        public DLocation(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }
    }
}
