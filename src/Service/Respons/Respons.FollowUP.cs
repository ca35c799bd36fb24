/*
 * Holds one follow-up entry, or a list in result, and adds two display properties that reformat
 * its date strings.
 */
using System;
using System.Collections.Generic;

namespace TalsaVex.Service.Respons
{

	public class FollowUP : ResponseMain
	{
		public string Kode { get; set; }

		public string Keterangan { get; set; }

		public string Tgl { get; set; }

		public string Status { get; set; }

		public string KodeCust { get; set; }

		public string CreateDate { get; set; }

		public string NamaSales { get; set; }

		public string NamaUnit { get; set; }

		public List<FollowUP> result { get; set; }

		public string FormatedTgl
		{
			// Returns Tgl as day-month-year with 24-hour time, using a single space. When Parse
			// throws on an empty, null or unreadable value, the original text comes back as is.
			get
			{
				string tgl = this.Tgl;
				try
				{
					tgl = DateTime.Parse(Tgl).ToString("dd-MM-yyyy HH:mm");
				}
				catch
				{
				}
				return tgl;
			}
		}

		public string FormatedCreateDate
		{
			get
			{
				string tgl = this.CreateDate;
				try
				{
					tgl = DateTime.Parse(CreateDate).ToString("dd-MM-yyyy HH:mm");
				}
				catch
				{
				}
				return tgl;
			}
		}
	}
}
