/*
 * Holds one customer record as strings and adds read-only display values: timestamps reformatted
 * to day-month-year with 24-hour time, an age with a day suffix, and phone and address shown as
 * "-" unless the app's role flags allow them. getColumnName lets a caller read any raw or derived
 * value through one string key, so a configurable column list can pull values by property name.
 * The result list of the same type lets one instance carry a list of customers.
 */
using System;
using System.Collections.Generic;

namespace TalsaVex.Service.Respons
{
    public class Customer:ResponseMain
    {
		public string Kode { get; set; }
		public string KodeStaff { get; set; }
		public string Nama { get; set; }
		public string Status { get; set; }
		public string Photo { get; set; }
		public string TanggalStatus { get; set; }
		public string TanggalLastFollowUP { get; set; }
		public string StatusAwal { get; set; }
		public string NoTelpn { get; set; }
		public string Alamat { get; set; }
		public string Kecamatan { get; set; }
		public string Kota { get; set; }
        public string Propinsi { get; set; }
		public string Kelurahan { get; set; }
		public string NamaSales { get; set; }
		/// <summary>
		/// Starts as an empty string rather than null, unlike the other text fields.
		/// </summary>
		public string NotaSPK { get; set; } = "";
		public string demografi { get; set; }
		public string CreateBy { get; set; }
		public string CreateDate { get; set; }
		public string Operator { get; set; }
		public string UmurCust { get; set; }
		public string NamaCustAltius { get; set; }
		public string SudahPengajuanDiskon { get; set; }
		public string BolehPengajuanDiskon { get; set; }
		public string UmurCustHari
		{
			get
			{
				// Concatenation treats null as empty, so a UmurCust of "12" gives "12 Hari" and a
				// null one gives " Hari".
				return UmurCust + " Hari";
			}
		}
        public string FormatedTglStatus
        {
            get
            {
				string result = TanggalStatus;
                try
                {
                    // DateTime.Parse follows the current culture. If the text is null or
                    // unparsable, the exception is swallowed and the raw TanggalStatus is returned
                    // unchanged.
                    result = DateTime.Parse(TanggalStatus).ToString("dd-MM-yyyy HH:mm");
                }
                catch { }
                return result;
            }
        }
		public string FormatedTglFU
		{
			get
			{
				string result = TanggalLastFollowUP;
				try
				{
					result = DateTime.Parse(TanggalLastFollowUP).ToString("dd-MM-yyyy HH:mm");
				}
				catch { }
				return result;
			}
		}
		public string FormatedTglCreate
        {
			get
			{
				string result = CreateDate;
				try
				{
					result = DateTime.Parse(CreateDate).ToString("dd-MM-yyyy  HH:mm");
				}
				catch { }
				return result;
			}
		}
		public string getNoTelpn
		{
			get
			{
				string result = NoTelpn;
				try
				{
					// If reading the app flag throws, the unmasked number is returned. Otherwise
					// anyone without the isAdminOrSales flag sees "-".
					if (!MelsaFen.App.isAdminOrSales)
					{
						result = "-";
					}
				}
				catch { }
				return result;
			}
		}
		public string getAlamat
		{
			get
			{
				// Appends each non-empty part in the order Kelurahan, Kecamatan, Kota with a comma
				// separator. For example, Alamat "A" and Kota "B" give "A, B". Propinsi is not
				// included.
				string result = Alamat;
				if (!string.IsNullOrEmpty(Kelurahan))
				{
					result += ", " + Kelurahan;
				}
				if (!string.IsNullOrEmpty(Kecamatan))
				{
					result += ", " + Kecamatan;
				}
				if (!string.IsNullOrEmpty(Kota))
				{
					result += ", " + Kota;
				}
				try
				{
					// Supervisors also see the address, which is a wider rule than the phone
					// number, where only isAdminOrSales is checked.
					if (!MelsaFen.App.isAdminOrSales && !MelsaFen.App.isSpv)
					{
						result = "-";
					}
				}
				catch { }
				return result;
			}
		}
		public List<Customer> result { get; set; }
		public string getColumnName(string nama)
		{
			switch (nama)
			{
				case "Kode": return Kode;
				case "KodeStaff": return KodeStaff;
				case "Nama": return Nama;
				case "Status": return Status;
				case "Photo": return Photo;
				case "TanggalStatus": return TanggalStatus;
				case "NotaSPK": return NotaSPK;
				case "TanggalLastFollowUP": return TanggalLastFollowUP;
				case "StatusAwal": return StatusAwal;
				case "NoTelpn": return NoTelpn;
				case "Alamat": return Alamat;
				case "Kecamatan": return Kecamatan;
				case "Kota": return Kota;
				case "Propinsi": return Propinsi;
				case "Kelurahan": return Kelurahan;
				case "NamaSales": return NamaSales;
				case "demografi": return demografi;
				case "CreateBy": return CreateBy;
				case "CreateDate": return CreateDate;
				case "Operator": return Operator;
				case "UmurCust": return UmurCust;
				case "NamaCustAltius": return NamaCustAltius;
				case "SudahPengajuanDiskon": return SudahPengajuanDiskon;
				case "FormatedTglFU": return FormatedTglFU;
				case "UmurCustHari": return UmurCustHari;
				case "FormatedTglStatus": return FormatedTglStatus;
				case "FormatedTglCreate": return FormatedTglCreate;
				case "getNoTelpn": return getNoTelpn;
				case "getAlamat": return getAlamat;
				// Matching is exact and case-sensitive, and any name not listed falls back to
				// Kode.
				default: return Kode;
			}
		}
    }
}
