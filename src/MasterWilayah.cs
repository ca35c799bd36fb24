/*
 * Maps the MasterWilayah table, keyed by Kode. Here StatusData is a string that defaults to "0".
 */
using SQLite;

namespace TalsaVex
{
    [Table("MasterWilayah")]
    public class MasterWilayah
    {
        [PrimaryKey]
        public string Kode { get; set; }
        public string Keterangan { get; set; }
        public string KodeMaster { get; set; } = "";
        public string StatusData { get; set; } = "0";
    }
}
