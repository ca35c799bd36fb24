/*
 * Holds one branch record, or a list of them in result, with status and message inherited.
 */
using System.Collections.Generic;

namespace TalsaVex.Service.Respons
{
	public class Cabangs : ResponseMain
	{
		public string Kode { get; set; }

		public string KodeKategori { get; set; }

		public string NamaCabang { get; set; }

		public List<Cabangs> result { get; set; }
	}
}
