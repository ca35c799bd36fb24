/*
 * Holds one selected calendar day: day text plus numeric month and year.
 */
namespace TalsaVex.Models
{
    public class ModelTanggal
    {
        public string tanggal { get; set; }
        public int bulan { get; set; }
        public int tahun { get; set; }
    }
}
