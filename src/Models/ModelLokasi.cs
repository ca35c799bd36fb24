/*
 * Describes a location entry, with coordinates and other values kept as strings. Two read-only
 * properties build display text from them, and result can hold further entries of the same type.
 */
using TalsaVex.Service;
using System.Collections.Generic;


namespace TalsaVex.Models
{
    public class ModelLokasi : ResponseMain
	{
        public List<ModelLokasi> result { get; set; } = new List<ModelLokasi>();

        public string Id { get; set; }

		public string Latitude { get; set; }

		public string Longitude { get; set; }

        public string Range { get; set; }

        public string Akurasi{ get; set; }

        public string Aktif { get; set; }

        public string Alamat { get; set; }

        public string Kota { get; set; }

        public string TimeServer { get; set; }

        public string KetLokasi { get { return "Lat:" + Latitude + " Lng:" + Longitude; } }

		/// <summary>
		/// Example: Kota "Depot" with Akurasi "15" gives "Depot (15m)".
		/// </summary>
		public string JudulLokasi { get { return Kota + " (" + Akurasi + "m)"; } }

	}
}
