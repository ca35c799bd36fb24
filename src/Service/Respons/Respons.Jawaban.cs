/*
 * Holds one answer option, or a list in result. Its constructors build options from a code and a
 * text.
 */
using System.Collections.Generic;

namespace TalsaVex.Service.Respons

{
	public class Jawaban : ResponseMain
	{

		public string Kode { get; set; }

		public string Keterangan { get; set; }

		public string KodePertanyaan { get; set; }

		public string NextProses { get; set; }

		public string KodeOtherProses { get; set; }

		/// <summary>
		/// Starts as "0" rather than empty, unlike the other optional fields.
		/// </summary>
		public string LoadQuery { get; set; } = "0";

		public string LinkedCode { get; set; }

		public string Tahun { get; set; }

		public string TglEntry { get; set; }

		public string KodeAPI { get; set; } = "";

		public List<Jawaban> result { get; set; }

		public bool isShowEdit
		{
			// Reads the shared flag on each access, so every answer reflects its current value.
			get
			{
				return StaticItems.canUpdateDetail;
			}
		}

		public string InitialTAM { get; set; } = "";

		public Jawaban()
		{
		}

		/// <summary>
		/// Uses the same text as both code and label, for options that have no separate code.
		/// </summary>
		public Jawaban(string keterangan)
		{
			this.Kode = keterangan;
			this.Keterangan = keterangan;
		}

		public Jawaban(string kode, string keterangan)
		{
			this.Kode = kode;
			this.Keterangan = keterangan;
		}
	}
}
