/*
 * Carries generic coded entries whose counts and ordering arrive as strings, with Urutan
 * defaulting to "1", SettingColumn to empty and Jml to "0", while CountData is numeric. result
 * lets one instance carry a list of them.
 */
using System;
using System.Collections.Generic;

namespace TalsaVex.Service.Respons
{
    public class ModelUmum : ResponseMain
    {
		public string Kode { get; set; }
		public string Keterangan { get; set; }
		public string KodeLinked { get; set; }
		public string Type { get; set; }
		public string Data { get; set; }
		public string LinkDetail { get; set; }
		public string Urutan { get; set; } = "1";
		public string SettingColumn { get; set; } = "";
		public string Jml { get; set; } = "0";
        public int CountData { get; set; } // ini jmlh data
		public string IsSetting { get; set; }
		public string HakAkses { get; set; }
		public string IsMaster { get; set; }
		public List<ModelUmum> result { get; set; }
	}
}
