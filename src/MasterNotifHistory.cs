/*
 * Maps notification history rows. The class has no primary key, so rows with the same Kode can
 * coexist.
 */
using SQLite;

namespace TalsaVex
{
    [Table("MasterNotifHistory")]
    public class MasterNotifHistory
    {
        public string Kode { get; set; } = "";
        public string Keterangan { get; set; } = "";
        public string IDNotif { get; set; } = "0";
        public string CreateDate { get; set; } = "";
        /// <summary>
        /// "0" means open. GetElderIDNotif sets it to "1".
        /// </summary>
        public string IsClosed { get; set; } = "0";
    }
}
