/*
 * Maps the MasterLastLogin table, keyed by KodeStaff, with the same columns as MasterStaff. At
 * startup SQLiteDB checks for the NamaJabatan column and, if it is missing, drops and recreates
 * this table, which loses its rows.
 */
using SQLite;

namespace TalsaVex
{
    [Table("MasterLastLogin")]
    public class MasterLastLogin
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
}
