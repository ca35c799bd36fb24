/*
 * Describes a configurable report whose query text is stored with line breaks and placeholder
 * tags, and rebuilds usable text from it. getQuery serves the main query, getQueryDetail serves
 * the detail query with a linked value substituted, and bgColor turns KodeWarna into a colour.
 */
using System;
using System.Collections.Generic;

namespace TalsaVex.Service.Respons
{
    public class MasterReport:ResponseMain
    {
		public string Kode { get; set; }
		public string Keterangan { get; set; }
		public string QueryReport { get; set; }
		public string Type { get; set; }
		public string CreateBy { get; set; } = "";
		public string CreateDate { get; set; }
		public string Operator { get; set; }
		public string TglEntry { get; set; }
		public string Aktif { get; set; }
		public int LinkDetail { get; set; }
		public string DetailReport { get; set; }
		public int Urutan { get; set; } = 1;
        public string QueryDetail { get; set; } = "";
        public string useRangeDate { get; set; } = "";
        public string FilterText { get; set; } = "";
        public string MessageNotif { get; set; } = "";
        public string GroupReport { get; set; } = "";
        public string KeteranganGroup { get; set; } = "";
        public string KodeWarna { get; set; } = "";
		public List<MasterReport> result { get; set; }
        public Xamarin.Forms.Color bgColor { get {
				try
				{
					// If the conversion throws, the catch falls through to white.
					return Xamarin.Forms.Color.FromHex(KodeWarna);
				}
				catch {}
				return Xamarin.Forms.Color.White;
			} }
		public string getQuery {
            get
            {
				string result = QueryReport;
                try
                {
					// Line breaks become spaces so the query is one line, and the <petiksatu> and
					// <petikdua> tags become single and double quotes. A null QueryReport throws
					// inside the try, and null is returned.
					result = result.Replace("\r", " ");
					result = result.Replace("\n", " ");
					result = result.Replace("<petiksatu>", "'");
					result = result.Replace("<petikdua>", "\"");
				}
                catch { }
				return result;
            }
        }
		public string getQueryDetail(string linked) {
			string result = QueryDetail;
			try
			{
				result = result.Replace("\r", " ");
				result = result.Replace("\n", " ");
				result = result.Replace("<petiksatu>", "'");
				result = result.Replace("<petikdua>", "\"");
				// Apostrophes in linked are doubled before it replaces every :linkmaster, e.g. a'b
				// becomes a''b. A null linked removes the placeholder.
				result = result.Replace(":linkmaster", linked?.Replace("'", "''"));
			}
			catch { }
			return result;
		}

	}
}
