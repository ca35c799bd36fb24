/*
 * Carries one discount request as flat string fields plus a result list of the same type. Most
 * fields default to an empty string, so they read as empty rather than null until set.
 * TglJanjiBayar, KodeCust, the Nominal fields, TandaJadiMethod, ConfirmBy, TglConfirm and Bonus
 * start as null.
 */
using System.Collections.Generic;

namespace TalsaVex.Service.Respons
{
    public class PengajuanDiskon:ResponseMain
    {
		public string TglJanjiBayar { get; set; }
		/// <summary>
		/// This is the only non-empty default, and it is a percentage string rather than a number.
		/// </summary>
		public string DownPaymentCustomer { get; set; } = "0%";
		public string Keterangan { get; set; } = "";
		public string KodeCust { get; set; }
		public string NominalDiskon { get; set; }
		public string NominalTandaJadi { get; set; }
		public string StatusPengajuan { get; set; } = "";
		public string TandaJadiMethod { get; set; }
		public string ConfirmBy { get; set; }
		public string TglConfirm { get; set; }
		public string Wilayah { get; set; } = "";
		public string Bonus { get; set; }
		public string NominalKomisi { get; set; }
		public string KomisiName { get; set; } = "";
		public string KetUnit { get; set; } = "";
		public string NamaSales { get; set; } = "";
		public string TglPelunasan { get; set; } = "";
		public string JadwalSurvey { get; set; } = "";
		public string AdaKepemilikanRumah { get; set; } = "";
		public string AdaRek { get; set; } = "";
		public string AdaNPWP { get; set; } = "";
		public string AdaKK { get; set; } = "";
		public string AdaKTP { get; set; } = "";
		public string JmlAngsuran { get; set; } = "";
		public string TDP { get; set; } = "";
		public string NamaLeasing { get; set; } = "";
		public string PaymentMethod { get; set; } = "";
		public string NoSPK { get; set; } = "";
		public List<PengajuanDiskon> result { get; set; }
	}
}
