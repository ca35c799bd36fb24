/*
 * Maps the MasterSoal table for sqlite-net, keyed by Kode. SQLiteDB creates the table at startup.
 * String link and answer columns default to "", and IsRequired defaults to true, so a newly built
 * row counts as required until a value is loaded into it.
 */
using System;
using SQLite;

namespace TalsaVex
{
    [Table("MasterSoal")]
    public class MasterSoal
    {
        [PrimaryKey]
        public string Kode { get; set; }
        public string Keterangan { get; set; }
        public string Type { get; set; }
        public string JawabanUser { get; set; } = "";
        public string Proses { get; set; }
        public string KodeLink { get; set; } = "";
        public string NextProses { get; set; } = "";
        public int GroupPage { get; set; }
        public int Urutan { get; set; }
        public string JawabanLink { get; set; } = "";
        public int DateAction { get; set; }
        public int KodeKeyBoard { get; set; }
        public bool IsRequired { get; set; } = true;
        public string TglEntry { get; set; }
        public int StatusData { get; set; }
    }
}
