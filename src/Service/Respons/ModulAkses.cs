/*
 * Holds one module access entry with ordering and icon text. Kode, Jabatan and Icon default to
 * empty, and Urutan defaults to 1.
 */
using System.Collections.Generic;

namespace TalsaVex.Service.Respons
{
    public class ModulAkses:ResponseMain
    {
		public string Kode { get; set; } = "";
		public string Keterangan { get; set; }
		public string Jabatan { get; set; } = "";
		public int Urutan { get; set; } = 1;
		public string NamaJabatan { get; set; }
		public string Icon { get; set; } = "";
		public List<ModulAkses> result { get; set; }
	}
}
