namespace TalsaVex.Helper
{
    public class ModelAbsensi
    {
        public string Keterangan { get; set; }
        public string Jam { get; set; }
    }

    public class VariableHelper
    {
        /// <summary>
        /// Base address, joined in front of urlTorlevex.
        /// </summary>
        public static string ipTorlevex = WebService.Here("http://203.0.113.10/");
        public static string urlTorlevex = "torlevex2internal/api/apiLoad/";
        public static string kodeAbsen = "KARYAWANABSENINSERT";
        public static double torlevexLat = -7.936436;
        public static double torlevexLon = 112.626430;
        /// <summary>
        /// Allowed check-in distance from torlevexLat/torlevexLon; the unit is set by the code that
        /// reads it.
        /// </summary>
        public static int rangeAbsen = 25;
    }


}
