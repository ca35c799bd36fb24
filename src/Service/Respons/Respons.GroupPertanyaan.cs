/*
 * Groups questions that share the same Proses value and the same GroupPage number.
 */
using System;
using System.Collections.Generic;

namespace TalsaVex.Service.Respons
{

	public class GroupPertanyaan
	{
		/// <summary>
		/// The first question fixes the group's key, so it must not be null.
		/// </summary>
		public GroupPertanyaan(Pertanyaan soal)
		{
			if (ListPertanyaan == null)
			{
				ListPertanyaan = new List<Pertanyaan>();
			}
			Proses = soal.Proses;
			GroupPage = soal.GroupPage;

			ListPertanyaan.Add(soal);
		}

		public string Proses { get; set; }

		public int GroupPage { get; set; }

		public List<Pertanyaan> ListPertanyaan { get; set; }

		/// <summary>
		/// Adds the question only if its key matches, ignoring case, and returns true when added.
		/// Any exception, such as a null Proses, gives false and adds nothing.
		/// </summary>
		public bool cekData(Pertanyaan soal)
		{
			bool a = false;
			try
			{

				if (ListPertanyaan == null)
				{
					ListPertanyaan = new List<Pertanyaan>();
				}

				if (soal.Proses.ToUpper().Equals(Proses.ToUpper()) && soal.GroupPage == GroupPage)
				{
					ListPertanyaan.Add(soal);
					a = true;
				}

			}
			catch (Exception)
			{
			}
			return a;
		}
	}
}
