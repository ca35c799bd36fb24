/*
 * Maps one row of the ActivitasUser table. SQLiteDB writes these rows for app open, close, login,
 * logout and device status, and tells them apart only by StatusData.
 */
using SQLite;

namespace TalsaVex
{
    public class ActivitasUser
    {
        [PrimaryKey]
        public string Kode { get; set; }
        public string KodeStaff { get; set; }
        public string TglOpen { get; set; }
        /// <summary>
        /// CloseApps finds sessions that are still open with TglClose = '', so a new row must start
        /// with this empty value.
        /// </summary>
        public string TglClose { get; set; } = "";
        public string CreateBy { get; set; }
        public string CreateDate { get; set; }
        public string Operator { get; set; }
        public string TglEntry { get; set; }
        public string VersiAPPS { get; set; }
        public string IsLogin { get; set; } = "1";
        public int StatusData { get; set; } = 1;
    }
}
