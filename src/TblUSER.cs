/*
 * Maps MasterStaff, keyed by KodeStaff, and MasterMenu. MasterStaff has the same columns as
 * MasterLastLogin. At startup SQLiteDB checks MasterStaff for NamaJabatan and drops and recreates
 * the table, losing its rows, when the column is missing. MasterMenu has no primary key attribute,
 * so duplicate Kode values are allowed.
 */
using SQLite;

namespace TalsaVex
{
    [Table("MasterStaff")]
    public class MasterStaff
    {
        [PrimaryKey]
        public string KodeStaff { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string NamaLengkap { get; set; }
        public string Alamat { get; set; }
        public string Telp { get; set; }
        public string Jabatan { get; set; }
        public string kodesales { get; set; }
        public string kodesupervisior { get; set; }
        public string Agama { get; set; }
        public string SubJabatan { get; set; }
        public string TglLahir { get; set; }
        public string NamaJabatan { get; set; }

    }
    [Table("MasterMenu")]
    public class MasterMenu
    {
        public string Kode { get; set; } = "";
        public string Keterangan { get; set; }
        public string Jabatan { get; set; } = "";
        public string NamaJabatan { get; set; }
        /// <summary>
        /// Defaults to 1, so a new menu row gets a position even when none is set.
        /// </summary>
        public int Urutan { get; set; } = 1;
        public string Icon { get; set; } = "";
    }
}
