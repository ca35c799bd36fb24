/*
 * Holds one approval record as plain string properties with no logic; every field, including the
 * entry date, is kept as text.
 */
namespace TalsaVex.Models
{
    public class ModelApprovement
    {
        public string namaStaff { get; set; }
        public string jabatan { get; set; }
        public string keperluan { get; set; }
        public string action { get; set; }
        public string tglEntry { get; set; }
        public string kode { get; set; }
        public string keterangan { get; set; }
    }
}
