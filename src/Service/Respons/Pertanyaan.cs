/*
 * Models a question with its collected answers and picks the on-screen keyboard from a numeric
 * code. KeyBoardType maps that code to a Xamarin.Forms keyboard. cekData adds an answer to
 * ListJawaban only when its question code matches this Kode, so passing every answer through each
 * question's cekData sorts the answers by question.
 */
using System;
using System.Collections.Generic;

namespace TalsaVex.Service.Respons
{
    public class Pertanyaan:ResponseMain
    {
		public string Kode { get; set; }
		public string Keterangan { get; set; } = "";
		public string Type { get; set; }
		public string JawabanUser { get; set; } = "";
		public string KodeJawabanUser { get; set; } = "";
		public string KodeLink { get; set; } = "";
		public string Proses { get; set; }
		public string NextProses { get; set; } = "";
		public string JawabanLink { get; set; } = "";
		public bool IsRequired { get; set; } = true;
		public int GroupPage { get; set; }
		public int Urutan { get; set; } 
		public List<Jawaban> ListJawaban { get; set; } = new List<Jawaban>();
		public List<Pertanyaan> result { get; set; }
		public int DateAction { get; set; }
		public Xamarin.Forms.Command ActionChangeDate { get; set; }
		public int KodeKeyBoard { get; set; }
		public string TglEntry { get; set; }
		public Xamarin.Forms.Keyboard TypeKeyBoard {
			get
			{
				try
				{
					// Any exception here falls back to the text keyboard, the same result
					// getKeyBoard gives for unknown codes.
					return KeyBoardType.getKeyBoard(KodeKeyBoard);
				}
				catch { }
				return Xamarin.Forms.Keyboard.Text;
			}
		}
		public Pertanyaan() { }
		/// <summary>
		/// Without explicit arguments the question is FREETEXT, with order 1 and process "XX".
		/// </summary>
		public Pertanyaan(string kode,string ket, int urutan = 1, string tipe = "FREETEXT",string proses = "XX")
        {
            Kode = kode;
            Keterangan = ket;
            Type = tipe;
			Proses = proses;
            Urutan = urutan;
        }
        public bool cekData(Jawaban jawab)
        {
            bool result = false;
            try
            {
                // Recreates the list if a caller set it to null, so the Add below does not fail.
                if (ListJawaban == null)
                {
                    ListJawaban = new List<Jawaban>();
                }
                // Both codes are upper-cased, so "a1" matches "A1". A null code on either side
                // throws, is caught, and the answer is not added.
                if (jawab.KodePertanyaan.ToUpper().Equals(Kode.ToUpper()))
                {
                    ListJawaban.Add(jawab);
                    result = true;
                }
            }
            catch (Exception)
            {
            }
            return result;
        }
    }
    public class KeyBoardType
    {
        public const int Text = 0;
        public const int Number = 1;
        public const int Email = 2;
        public const int Telephon = 3;
        public const int Money = 4;
        public static Xamarin.Forms.Keyboard getKeyBoard(int type)
        {
            if (type == KeyBoardType.Text)
            {
                return Xamarin.Forms.Keyboard.Text;
            }
            else if (type == KeyBoardType.Number)
            {
                return Xamarin.Forms.Keyboard.Numeric;
            }
            else if (type == KeyBoardType.Email)
            {
                return Xamarin.Forms.Keyboard.Email;
            }
            else if (type == KeyBoardType.Telephon)
            {
                return Xamarin.Forms.Keyboard.Telephone;
            }
            else if (type == KeyBoardType.Money)
            {
                // Money has no keyboard of its own and shares the numeric one with Number.
                return Xamarin.Forms.Keyboard.Numeric;
            }
            return Xamarin.Forms.Keyboard.Text;
        }
    }
}
