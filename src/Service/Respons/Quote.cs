/*
 * Holds one quote record whose string fields all default to empty, so unset values read as empty
 * rather than null. result carries a list of the same type.
 */
using System.Collections.Generic;

namespace TalsaVex.Service.Respons
{
    public class Quote:ResponseMain
    {
		public string Kode { get; set; } = "";
		public string QuoteIndo { get; set; } = "";
		public string QuoteIngris { get; set; } = "";
		public string Aktif { get; set; } = "";
		public string Quoters { get; set; } = "";
		public string TglEntry { get; set; } = "";
		public List<Quote> result { get; set; }
	}
}
