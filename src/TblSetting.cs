/*
 * Maps MasterQuote and MasterSetting. Neither has a primary key, and every string defaults to "".
 * GetSetting reads a MasterSetting row by Kode and picks DataValue through DataValue5 by an index
 * from 0 to 4. The SQLiteDB constructor seeds one setting row through createQueryLite.
 */
using SQLite;

namespace TalsaVex
{
    [Table("MasterQuote")]
    public class MasterQuote
    {
        public string Kode { get; set; } = "";
        public string QuoteIndo { get; set; } = "";
        public string QuoteIngris { get; set; } = "";
        public string Aktif { get; set; } = "";
        public string Quoters { get; set; } = "";
        public string TglEntry { get; set; } = "";
        public string TglShow { get; set; } = "";
        public string Language { get; set; } = "";

    }

    /// <summary>
    /// Because no column is a key, duplicate Kode rows can exist. GetSetting returns the value from
    /// the last matching row.
    /// </summary>
    [Table("MasterSetting")]
    public class MasterSetting
    {
        public string Kode { get; set; } = "";
        public string Keterangan { get; set; } = "";
        public string DataValue { get; set; } = "";
        public string DataValue2 { get; set; } = "";
        public string DataValue3 { get; set; } = "";
        public string DataValue4 { get; set; } = "";
        public string DataValue5 { get; set; } = "";

    }
}
