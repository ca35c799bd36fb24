/*
 * Maps the DetailSoal table for sqlite-net, keyed by Kode. SQLiteDB creates the table at startup.
 * Several string columns default to "" or "0" so that new rows never start with null.
 */
using SQLite;

namespace TalsaVex
{
    [Table("DetailSoal")]
    public class DetailSoal
    {
        [PrimaryKey]
        public string Kode { get; set; }
        public string Keterangan { get; set; }
        public string KodePertanyaan { get; set; }
        public string NextProses { get; set; }
        public string KodeOtherProses { get; set; }
        public string LinkedCode { get; set; }
        public string KodeAPI { get; set; } = "";
        public string Tahun { get; set; }
        public string InitialTAM { get; set; } = "";
        public string LoadQuery { get; set; } = "0";
        public string TglEntry { get; set; }
        public int StatusData { get; set; }
    }
}
