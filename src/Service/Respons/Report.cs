/*
 * Holds one report row of account and contact data, device and login fields, and a set of
 * upper-case string fields, all as plain properties with no logic. Aktif and LogedIn are integers
 * while every other field is a string, and result lets one instance carry the list of rows.
 */
using System.Collections.Generic;

namespace TalsaVex.Service.Respons
{
    public class Report:ResponseMain
    {
		public string UserName { get; set; }
		public string Password { get; set; }
		public string NamaLengkap { get; set; }
		public string Alamat { get; set; }
		public string Telp { get; set; }
		public string Jabatan { get; set; }
		public string kodesales { get; set; }
		public string kodesupervisior { get; set; }
		public string TokenFireBase { get; set; }
		/// <summary>
		/// LastPing is kept as text rather than DateTime, so it is not parsed on assignment.
		/// </summary>
		public string LastPing { get; set; }
		public int Aktif { get; set; }
		public int LogedIn { get; set; }
		public string DeviceID { get; set; }
		public string DeviceName { get; set; }
		public string DeviceOS { get; set; }
		public string SUSPECT { get; set; }
		public string LEADS { get; set; }
		public string PROSPECT { get; set; }
		public string HOTPROSPECTLOW { get; set; }
		public string HOTPROSPECTMED { get; set; }
		public string HOTPROSPECTHIGH { get; set; }
		public string SPK { get; set; }
		public string EDITSPK { get; set; }
		public string BATALSPK { get; set; }
		public string LUNAS { get; set; }
		public string FOLLOWUP { get; set; }
		public string PLANTSPK { get; set; }
		public string STOPFU { get; set; }
		public string SUSPEND { get; set; }
        public List<Report> result { get; set; }
    }
}
