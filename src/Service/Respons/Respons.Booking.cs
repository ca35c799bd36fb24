/*
 * Holds one booking record, or a list of them in result, as string fields that all default to
 * empty. Two read-only properties reformat the stored booking and creation timestamps for display.
 * Status and message come from ResponseMain.
 */
using System;
using System.Collections.Generic;

namespace TalsaVex.Service.Respons
{

	public class Booking : ResponseMain
	{
		public string FormatedTglBooking
		{
			// Parses TglBooking with the current culture's rules and rewrites it day-first with
			// 24-hour time. If parsing throws, including on an empty value, the raw stored text is
			// returned unchanged.
			get
			{
				string tgl = this.TglBooking;
				try
				{
					tgl = DateTime.Parse(tgl).ToString("dd-MM-yyyy  HH:mm");
				}
				catch
				{
				}
				return tgl;
			}
		}

		public string FormatedTglCreate
		{
			// Same parse-or-fallback rule as FormatedTglBooking, applied to CreateDate.
			get
			{
				string tgl = this.CreateDate;
				try
				{
					tgl = DateTime.Parse(tgl).ToString("dd-MM-yyyy  HH:mm");
				}
				catch
				{
				}
				return tgl;
			}
		}

		public List<Booking> result { get; set; }

		public string Kode { get; set; } = "";

		public string KodeStaff { get; set; } = "";

		public string NamaBooking { get; set; } = "";

		public string TglBooking { get; set; } = "";

		public string NOPOL { get; set; } = "";

		public string NoRangka { get; set; } = "";

		public string ModelUnit { get; set; } = "";

		public string TypeUnit { get; set; } = "";

		public string WarnaUnit { get; set; } = "";

		public string OdooMeter { get; set; } = "";

		public string CreateBy { get; set; } = "";

		public string CreateDate { get; set; } = "";

		public string Operator { get; set; } = "";

		public string TglEntry { get; set; } = "";

		public string StatusBooking { get; set; } = "";

		public string Keterangan { get; set; } = "";

		public string KodeBooking { get; set; } = "";

		public string NoTelpn { get; set; } = "";

		public string StatusUnit { get; set; } = "";

		public string KodeBookingAltius { get; set; } = "";

		public string FoggingOnly { get; set; } = "";

		public string IsSOLVENO { get; set; } = "";

		public string IsFromReminderSBE { get; set; } = "";

		public string BookingAltiusBy { get; set; } = "";

		public string NamaStaff { get; set; } = "";

		public string NoHPStaff { get; set; } = "";

		public string Jabatan { get; set; } = "";

		public string Kota { get; set; } = "";

		public string Kecamatan { get; set; } = "";

		public string AlamatSOLVENO { get; set; } = "";

		public string InfoData { get; set; } = "";

		public string KetSaranBooking { get; set; } = "";

		public string KodeCabang { get; set; } = "";

		public string KeteranganPraSbe { get; set; } = "";

		public string KeteranganType { get; set; } = "";
	}
}
