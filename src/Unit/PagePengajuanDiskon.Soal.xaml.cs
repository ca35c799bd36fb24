/*
 * Runs a multi-step question form for a PengajuanDiskon request, and shows an existing request's
 * summary list and detail grid. loadSoal and UpdatePengajuan build a flat question list, fold it
 * into groups in Master_GroupSoal, and seed Items_GroupSoal with the first group. The next and
 * back handlers then move counterSOal through Items_GroupSoal. Going forward appends follow-up
 * groups that match customPertanyaan.nextProses, and going back removes them. After the last
 * group, a last-unit frame may appear, and then a confirmed submit calls runAction for a new
 * request or runUpdate for an edit. Nearly every step catches and discards exceptions, so a
 * failure ends that step without any message.
 */
using Acr.UserDialogs;
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using TalsaVex.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MelsaFen;

namespace TalsaVex.Unit
{
	public partial class PagePengajuanDiskon : ContentPage
	{
		/// <summary>
		/// Swaps the action button icon to match the menu list: a cross while layoutListMenu is
		/// visible, a plus otherwise. Call it after toggling that layout so the icon stays in step.
		/// </summary>
		public void ReloadButton()
		{
			try
			{
				if (layoutListMenu.IsVisible)
				{
					btnAction.Source	= Icon64.getIcon(Icon64.Cross);
				}
				else
				{
					btnAction.Source	= Icon64.getIcon(Icon64.PlusCircle);
				}
			}
			catch (Exception)
			{


			}


		}
		/// <summary>
		/// Hardware back follows the same steps as OnButtonBackSoal_Clicked: close the last-unit
		/// frame, else step back one group, else leave edit mode. Returning true tells
		/// Xamarin.Forms the press was handled, so the page stays. Only the final branch returns
		/// false and lets the platform pop the page.
		/// </summary>
		protected override bool OnBackButtonPressed()
		{
			bool result = true;
			// While the question control has a dialog open, nothing here runs and true is
			// returned, so the press does not also move the form.
			if (!customPertanyaan.HasDialogShowed())
			{
                if (layoutFrameLastUnit.IsVisible)
                {
                    layoutFrameLastUnit.IsVisible = false;
                }
				else if (counterSOal > 0)
				{
					// ProsesBack must run before the decrement, because it compares the Proses of
					// the current group with that of the group being returned to.
					ProsesBack(Items_GroupSoal[counterSOal].Proses, Items_GroupSoal[counterSOal - 1].Proses);
					counterSOal--;
					// The reload passes no second argument, unlike the forward path, which passes
					// true.
					customPertanyaan.LoadData(Items_GroupSoal[counterSOal].ListPertanyaan);
				}
				else
				{
					customPertanyaan.ClearCache();
					// In edit mode, going back past the first group returns to the approval view
					// instead of closing the page.
					if (isUpdatePengajuan)
					{
						isUpdatePengajuan = false;
						layoutPertanyaan.IsVisible = false;
						layoutApproveDiskon.IsVisible = true;
						layoutMenu.IsVisible = true;

					}
					else
					{
						result = false;

					}
				}
			}

			return result;
		}

		

		/// <summary>
		/// On-screen back button; it mirrors OnBackButtonPressed, but in the last branch it pops
		/// the page itself.
		/// </summary>
		void OnButtonBackSoal_Clicked(System.Object sender, System.EventArgs e)
		{
			if (layoutFrameLastUnit.IsVisible)
			{
				layoutFrameLastUnit.IsVisible = false;
			}
			else if (counterSOal > 0)
			{
				ProsesBack(Items_GroupSoal[counterSOal].Proses, Items_GroupSoal[counterSOal - 1].Proses);
				counterSOal--;
				customPertanyaan.LoadData(Items_GroupSoal[counterSOal].ListPertanyaan);
			}
			else
			{

				customPertanyaan.ClearCache();

				if (isUpdatePengajuan)
				{
					isUpdatePengajuan = false;
					layoutPertanyaan.IsVisible = false;
					layoutApproveDiskon.IsVisible = true;
					layoutMenu.IsVisible = true;

				}
				else
				{

					try
					{
						// PopAsync is not awaited, so the try only catches exceptions thrown
						// before the returned task starts running.
						this.Navigation.PopAsync();
					}
					catch (Exception)
					{


					}

				}




			}
		}

		/// <summary>
		/// Called when stepping back from group kodelast to group kodenew. If the two Proses codes
		/// differ, every group in Items_GroupSoal whose Proses equals kodelast (ignoring case) is
		/// removed. customPertanyaan.nextProses is set back to kodelast, so moving forward again
		/// re-appends those groups through NextQuestionProses.
		/// </summary>
		public void ProsesBack(string kodelast, string kodenew)
		{
			try
			{
				// Only kodelast is upper-cased on this side of the comparison. With codes already
				// upper case, such as G0001 against XX, the groups differ and removal runs; if the
				// codes are the same, nothing is removed.
				if (!(kodelast.ToUpper().Equals(kodenew)))
				{
					customPertanyaan.nextProses = kodelast;

					// The loop runs from the end so that RemoveAt does not shift the indexes still
					// to be visited.
					for (int i = Items_GroupSoal.Count - 1; i >= 0; i--)
					{
						try
						{
							if (Items_GroupSoal[i].Proses.ToUpper().Equals(kodelast.ToUpper()))
							{
								Global.ShowLog("Clear Proses : " + kodelast + " <> " + Items_GroupSoal[i].GroupPage);
								Items_GroupSoal.RemoveAt(i);
							}
						}
						catch (Exception ex)
						{
							Global.ShowLog("error Clear Proses : " + kodelast + "<>" + ex.Message);
						}
					}
				}

			}
			catch (Exception)
			{


			}
		}
		/// <summary>
		/// Moves forward only once the question control reports an answer. The answers are copied
		/// into the current group first, so isDemografiFirst is up to date before ProsesNext makes
		/// its choices.
		/// </summary>
		async void	OnButtonNextSoal_Clicked(System.Object sender, System.EventArgs e)
		{
			if (customPertanyaan.HasAnswer())
			{
				setJawaban(customPertanyaan.listJawabanUser, counterSOal);
				Global.ShowLog("Next Proses : " + customPertanyaan.nextProses);
				ProsesNext();

			}
			else
			{
				await DisplayAlert("Warning", "Please Select your Answer!", "Ok");
			}
		}


		/// <summary>
		/// Advances the form by one step. If a later group is already in Items_GroupSoal, it loads
		/// that group. Otherwise it appends the groups for nextProses and calls itself again, which
		/// then finds the new group. When no group matches, it goes to the last-unit frame or the
		/// submit step.
		/// </summary>
		public async void ProsesNext()
		{
			try
			{
				Global.ShowLog("isDemografiFirst: " + isDemografiFirst);
				if (counterSOal + 1 < Items_GroupSoal.Count)
				{
					counterSOal++;
					customPertanyaan.LoadData(Items_GroupSoal[counterSOal].ListPertanyaan, true);
				}
				else
				{

					// Example: answering KREDIT, whose Jawaban carries NextProses G0001, makes
					// nextProses G0001 if the question control takes it from there. The three
					// G0001 questions then form one or more groups that are appended, and inSoal
					// is greater than zero.
					int inSoal = NextQuestionProses(customPertanyaan.nextProses);
					// nextProses is cleared before recursing, so the same code is not matched
					// again.
					customPertanyaan.ClearNext();
					if (inSoal > 0)
					{

						ProsesNext();
					}
					else
					{

						// Only customers who are not first buyers go through the last-unit frame.
						// The first time this point is reached, the frame is shown and filled in;
						// the next press either warns about empty last-unit data or goes on to
						// submit.
						if (!isDemografiFirst && !layoutFrameLastUnit.IsVisible )
						{
                            layoutFrameLastUnit.IsVisible = true;
							// The loading dialog stays up until GetLastUnit finishes and the
							// scroll is done, and is closed when the using block ends.
							using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
							{
								await GetLastUnit();
								ScrollToButtom();
							}
						}
						else if(!isDemografiFirst && cekAdaDataKosongLastUnit())
						{
							await DisplayAlert("Warning", "Please Input Last Unit First!", "Ok");

						}
						else
						{

							bool isOK;
							// Items_Review is rebuilt from scratch from every question in every
							// group now in the path. Groups the user never reached, or that
							// ProsesBack removed, are left out.
							Items_Review.Clear();
							string lsPertanyaan = "";
							try
							{
								foreach (GroupPertanyaan gp in Items_GroupSoal)
								{
									foreach (TalsaVex.Service.Respons.Pertanyaan p in gp.ListPertanyaan)
									{
										Items_Review.Add(p);
										lsPertanyaan += "\"" + p.Kode + "\",";

									}
								}
							}
							catch
							{


							}

							isOK = await DisplayAlert("Confirm", "Are you sure to submit?", "Yes", "No");
							if (isOK)
							{

								// Before an edit, the latest master record is fetched again. The
								// update runs only while its status is still exactly "Pengajuan";
								// otherwise the user is told the new status.
								if (isUpdatePengajuan)
								{
									TalsaVex.Service.Respons.PengajuanDiskon lastPengajuan = await GetPengajuanDiskon("GETMASTERPENGAJUANDISKON");

									if (lastPengajuan.StatusPengajuan.Equals("Pengajuan"))
									{
										runUpdate();
									}
									else
									{
										await DisplayAlert("Info", "Anda tidak dapat mengupdate Pengajuan Diskon, Karena Status sudah berubah menjadi " + lastPengajuan.StatusPengajuan, "Ok");

									}
								}
								else
								{
									runAction();
								}
							}
						}


					}
				}

			}
			catch (Exception)
			{


			}
		}

		/// <summary>
		/// Appends to Items_GroupSoal every Master_GroupSoal group whose Proses equals next
		/// (ignoring case), keeping master order, and returns how many were added. An empty string
		/// returns 0. A null next throws inside the try and also returns 0.
		/// </summary>
		public int NextQuestionProses(string next)
		{

			int result = 0;
			try
			{

				if (!next.Equals(""))
				{

					foreach (GroupPertanyaan gp in Master_GroupSoal)
					{

						if (gp.Proses.ToUpper().Equals(next.ToUpper()))
						{
							Items_GroupSoal.Add(gp);
							result++;
						}

					}
				}


			}
			catch (Exception)
			{


			}
			return result;
		}

		/// <summary>
		/// Copies each answer from listJawabanUser onto the question in the given group that has
		/// the same Kode; the first match wins. Questions with no match keep their earlier answer.
		/// </summary>
		public void setJawaban(List<TalsaVex.Service.Respons.Pertanyaan> listJawabanUser, int counterSOal)
		{
			try
			{

				foreach (TalsaVex.Service.Respons.Pertanyaan p in Items_GroupSoal[counterSOal].ListPertanyaan)
				{
					foreach (TalsaVex.Service.Respons.Pertanyaan p2 in listJawabanUser)
					{
						if (p.Kode.Equals(p2.Kode))
						{
							p.JawabanUser = p2.JawabanUser;
							p.KodeJawabanUser = p2.KodeJawabanUser;
							break;
						}
					}

					try
					{
						// The Demografi answer is checked as it is copied. isDemografiFirst
						// becomes true only for the code FIRST; ADD and REPLACE make it false.
						if (p.Kode.Equals("Demografi"))
						{
							Global.ShowLog("Demografi : "+ p.KodeJawabanUser +" v "+ p.JawabanUser);
							isDemografiFirst =  p.KodeJawabanUser=="FIRST";
						}
					}
					catch
					{
					}

				}
			}
			catch (Exception x)
			{
				Global.ShowLog("Gagal : " + x.Message);

			}
		}

		/// <summary>
		/// Enters edit mode for dataPengajuan. It resets the group path and Master_GroupSoal,
		/// switches to the question layout, and builds the same questions as loadSoal, pre-filled
		/// from the stored request. Money fields go through ClearDecimal so the numeric inputs get
		/// plain digits.
		/// </summary>
		public void UpdatePengajuan()
		{
			try
			{
				counterSOal = 0;

				if (Items_soal.Count > 0)
				{
					Items_soal.Clear();
				}
				if (Items_GroupSoal.Count > 0)
				{
					Items_GroupSoal.Clear();
				}
				Master_GroupSoal.Clear();
				isUpdatePengajuan = true;
				layoutPertanyaan.IsVisible = true;
				layoutApproveDiskon.IsVisible = false;
                layoutFrameLastUnit.IsVisible = false;
                layoutMenu.IsVisible = false;

				Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("NominalDiskon", "Nominal Diskon", 1, "FREETEXT", "XX") { KodeKeyBoard = KeyBoardType.Money, JawabanUser = ClearDecimal(dataPengajuan.NominalDiskon) });
				Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("TandaJadi", "Nominal Tanda Jadi", 1, "FREETEXT", "XX") { KodeKeyBoard = KeyBoardType.Money, JawabanUser = ClearDecimal(dataPengajuan.NominalTandaJadi) });
				Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("TandaJadiMethod", "Jenis Tanda Jadi", 1, "RADIOBUTTON", "XX") { ListJawaban = new List<Jawaban>() { new Jawaban("TUNAI"), new Jawaban("TRANSFER") }, JawabanUser = dataPengajuan.TandaJadiMethod });
				Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("Keterangan", "Keterangan Pengajuan", 1, "FREETEXT", "XX") { JawabanUser = dataPengajuan.Keterangan });
				Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("Bonus", "Bonus Untuk Customer", 1, "FREETEXT", "XX") { JawabanUser = dataPengajuan.Bonus, IsRequired = false });
				Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("NominalKomisi", "Nominal Komisi", 1, "FREETEXT", "XX") { KodeKeyBoard = KeyBoardType.Money, JawabanUser = ClearDecimal(dataPengajuan.NominalKomisi), IsRequired = false });

				Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("NamaKomisi", "Nama Penerima Komisi", 1, "FREETEXT", "XX") { JawabanUser = dataPengajuan.KomisiName, IsRequired = false });

				Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("TglJanjiBayar", "Tanggal Janji Bayar", 1, "DATE", "XX") { JawabanUser = dataPengajuan.TglJanjiBayar });

				Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("DownPaymentCustomer", "DP Cust (Dalam %)", 1, "FREETEXT", "XX") { KodeKeyBoard = KeyBoardType.Number, JawabanUser = dataPengajuan.DownPaymentCustomer });
				Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("NoSPK", "Nomor SPK", 1, "FREETEXT", "XX") { KodeKeyBoard = KeyBoardType.Number, JawabanUser = dataPengajuan.NoSPK });
				List<Jawaban> lsjwbDemografi = new List<Jawaban>();
				lsjwbDemografi.Add(new Jawaban("FIRST", "First Buyer"));
				lsjwbDemografi.Add(new Jawaban("ADD", "Additional Customer (Customer yang mau menambah unit)"));
				lsjwbDemografi.Add(new Jawaban("REPLACE", "Replacement Customer (Customer yang mau mengganti unit)"));
				// With no stored DemografiCust, the answer defaults to ADD, which keeps the
				// last-unit step in the flow.
				Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("Demografi", "Demografi", 1, "RADIOBUTTON", "XX") { ListJawaban = lsjwbDemografi, JawabanUser = StaticItems.CekNotEmpty(DemografiCust) ? DemografiCust : "ADD" });


				// The payment and leasing questions exist only when newPengajuanDiskon is set.
				// Their fourth constructor argument, G0001 or G0002, is the group code that later
				// NextProses values point to.
				if (newPengajuanDiskon)
				{

					Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("PaymentMethod", "Jenis Pembayaran", 2, "RADIOBUTTON", "XX") { ListJawaban = new List<Jawaban>() { new Jawaban("TUNAI"), new Jawaban("KREDIT") { NextProses = "G0001" } }, JawabanUser = dataPengajuan.PaymentMethod });

					Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("NamaLeasing", "Nama Leasing", 2, "SEARCH", "G0001") { NextProses = "G0002", ListJawaban = new List<Jawaban>() { new Jawaban("GETLEASINGAPPS", "GETLEASINGAPPS") { KodeAPI = "GETLEASINGAPPS", LoadQuery = "1" } }, JawabanUser = dataPengajuan.NamaLeasing });
					// TDP and JmlAngsuran only have their commas removed here; any decimal part is
					// kept, unlike the fields passed through ClearDecimal.
					Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("TDP", "TDP", 2, "FREETEXT", "G0001") { KodeKeyBoard = KeyBoardType.Money, JawabanUser = dataPengajuan.TDP.Replace(",",""), NextProses = "G0002" });
					Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("JmlAngsuran", "Jumlah Angsuran", 2, "FREETEXT", "G0001") { KodeKeyBoard = KeyBoardType.Money , JawabanUser = dataPengajuan.JmlAngsuran.Replace(",",""), NextProses = "G0002" });

					List<Jawaban> jwbAdaKTP = new List<Jawaban>() { new Jawaban("ADA"), new Jawaban("TIDAK") };
					Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("AdaKTP", "Ada KTP?", 2, "RADIOBUTTON", "G0002") { ListJawaban = jwbAdaKTP, JawabanUser = dataPengajuan.AdaKTP });
					Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("AdaKK", "Ada Katrtu Keluarga?", 2, "RADIOBUTTON", "G0002") { ListJawaban = jwbAdaKTP, JawabanUser = dataPengajuan.AdaKK });
					Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("AdaNPWP", "Ada NPWP?", 2, "RADIOBUTTON", "G0002") { ListJawaban = jwbAdaKTP, JawabanUser = dataPengajuan.AdaNPWP });
					Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("AdaRek", "Ada Rekening 3 Bulan?", 2, "RADIOBUTTON", "G0002") { ListJawaban = jwbAdaKTP, JawabanUser = dataPengajuan.AdaRek });
					Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("AdaKepemilikanRumah", "Ada Bukti Kepemilikan Rumah?", 2, "RADIOBUTTON", "G0002") { ListJawaban = jwbAdaKTP, JawabanUser = dataPengajuan.AdaKepemilikanRumah });


					Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("JadwalSurvey", "Jadwal Survey", 1, "DATE", "G0002") { JawabanUser = dataPengajuan.JadwalSurvey });
					Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("TglPelunasan", "Tanggal Pelunasan DP / Tunai", 1, "DATE", "G0002") { JawabanUser = dataPengajuan.TglPelunasan });

				}

				// Groups questions in list order. A question starts a new GroupPertanyaan only
				// when no existing group's cekData returns true for it, so Master_GroupSoal[0] is
				// the group built from the first question, NominalDiskon.
				foreach (TalsaVex.Service.Respons.Pertanyaan p in Items_soal)
				{
					bool isFind = false;
					foreach (GroupPertanyaan gp in Master_GroupSoal)
					{
						if (gp.cekData(p))
						{
							isFind = true;
							break;
						}
					}
					if (!isFind)
					{
						Master_GroupSoal.Add(new GroupPertanyaan(p));
					}
				}
				// The path starts with just the first group; the others join only through
				// NextQuestionProses. counterSOal is 0 here, so LoadData shows that group.
				Items_GroupSoal.Add(Master_GroupSoal[0]);
				customPertanyaan.LoadData(Items_GroupSoal[counterSOal].ListPertanyaan, true);

			}
			catch (Exception)
			{


			}
		}

		/// <summary>
		/// Cuts off everything from the first dot, then removes commas. Example: "1,250,000.00"
		/// gives "1,250,000" and then "1250000". A null input throws inside the try and comes back
		/// as null.
		/// </summary>
		public string ClearDecimal(string data)
		{
			try
			{
				if (data.Contains("."))
				{
					string[] split = data.Split(".");
					data = split[0];
				}
				data = data.Replace(",", "");
			}
			catch
			{ 
			}
			return data;
		}

		/// <summary>
		/// Looks up kode in lsParamsNew when inserting, or in lsParamsUpdateNew when updating. It
		/// returns -1 when kode is absent, or when the array is null because Array.IndexOf throws
		/// and the exception is caught.
		/// </summary>
		public int GetIndexParams(string kode, bool isInsert=true)
		{

			try
			{
				if (isInsert)
				{
					return Array.IndexOf(lsParamsNew, kode);
				}
				else
				{
					return Array.IndexOf(lsParamsUpdateNew, kode);
				}
			}
			catch (Exception)
			{


			}
			return -1;
		}

		/// <summary>
		/// With loadPengajuan true, builds a fresh question form with default answers. With false,
		/// shows the approval view and loads the master summary, then the detail grid. The loading
		/// dialog covers the whole method, including the awaited calls.
		/// </summary>
		public async void loadSoal(bool loadPengajuan)
		{
			using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
			{
				try
				{
					if (loadPengajuan)
					{

						// Items_soal and Items_GroupSoal are cleared but Master_GroupSoal is not,
						// so the grouping loop below also checks against any groups it already
						// holds.
						if (Items_soal.Count > 0)
						{
							Items_soal.Clear();
						}
						if (Items_GroupSoal.Count > 0)
						{
							Items_GroupSoal.Clear();
						}

						layoutPertanyaan.IsVisible = true;
						layoutLoading.IsVisible = false;
						layoutMenu.IsVisible = false;

						Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("NominalDiskon", "Nominal Diskon", 1, "FREETEXT", "XX") { KodeKeyBoard = KeyBoardType.Money });
						Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("NominalTandaJadi", "Nominal Tanda Jadi", 1, "FREETEXT", "XX") { KodeKeyBoard = KeyBoardType.Money });

						Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("TandaJadiMethod", "Jenis Tanda Jadi", 1, "RADIOBUTTON", "XX") { ListJawaban = new List<Jawaban>() { new Jawaban("TUNAI"), new Jawaban("TRANSFER") }, JawabanUser = "TUNAI" });


						Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("Keterangan", "Keterangan Pengajuan", 1, "FREETEXT", "XX"));
						// The Wilayah choices are fetched before the question is added, so the
						// form appears only after that call returns.
						Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("Wilayah", "Wilayah Customer", 1, "SEARCH", "XX") { ListJawaban = await getWilayah() });
						Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("Bonus", "Bonus Untuk Customer", 1, "FREETEXT", "XX") { IsRequired = false });
						Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("NominalKomisi", "Nominal Komisi", 1, "FREETEXT", "XX") { KodeKeyBoard = KeyBoardType.Money, IsRequired = false });


						Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("NamaKomisi", "Nama Penerima Komisi", 1, "FREETEXT", "XX") { IsRequired = false });
						

						Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("TglJanjiBayar", "Tanggal Janji Bayar", 1, "DATE", "XX") );

						Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("DownPaymentCustomer", "DP Cust (Dalam %)", 1, "FREETEXT", "XX") { KodeKeyBoard = KeyBoardType.Number });
						Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("NoSPK", "Nomor SPK", 1, "FREETEXT", "XX") { KodeKeyBoard = KeyBoardType.Number });
						List<Jawaban> lsjwbDemografi = new List<Jawaban>();
						lsjwbDemografi.Add(new Jawaban("FIRST", "First Buyer"));
						lsjwbDemografi.Add(new Jawaban("ADD", "Additional Customer (Customer yang mau menambah unit)"));
						lsjwbDemografi.Add(new Jawaban("REPLACE", "Replacement Customer (Customer yang mau mengganti unit)"));
						// New requests default Demografi to ADD, and PaymentMethod below defaults
						// to KREDIT.
						Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("Demografi", "Demografi", 1, "RADIOBUTTON", "XX") { ListJawaban = lsjwbDemografi, JawabanUser = "ADD" });
						if (newPengajuanDiskon)
						{

							Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("PaymentMethod", "Jenis Pembayaran", 2, "RADIOBUTTON", "XX") { ListJawaban = new List<Jawaban>() { new Jawaban("TUNAI"), new Jawaban("KREDIT") { NextProses = "G0001" } }, JawabanUser = "KREDIT" });

							Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("NamaLeasing", "Nama Leasing", 2, "SEARCH", "G0001") { NextProses = "G0002", ListJawaban = new List<Jawaban>() { new Jawaban("GETLEASINGAPPS", "GETLEASINGAPPS") { KodeAPI = "GETLEASINGAPPS", LoadQuery = "1" } } });
							Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("TDP", "TDP", 2, "FREETEXT", "G0001") { KodeKeyBoard = KeyBoardType.Money, NextProses = "G0002" });
							Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("JmlAngsuran", "Nominal Angsuran", 2, "FREETEXT", "G0001") { KodeKeyBoard = KeyBoardType.Money, NextProses = "G0002" });

							List<Jawaban> jwbAdaKTP = new List<Jawaban>() { new Jawaban("ADA"), new Jawaban("TIDAK") };
							Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("AdaKTP", "Ada KTP?", 2, "RADIOBUTTON", "G0002") { ListJawaban = jwbAdaKTP, JawabanUser = "ADA" });
							Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("AdaKK", "Ada Katrtu Keluarga?", 2, "RADIOBUTTON", "G0002") { ListJawaban = jwbAdaKTP, JawabanUser = "ADA" });
							Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("AdaNPWP", "Ada NPWP?", 2, "RADIOBUTTON", "G0002") { ListJawaban = jwbAdaKTP, JawabanUser = "ADA" });
							Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("AdaRek", "Ada Rekening 3 Bulan?", 2, "RADIOBUTTON", "G0002") { ListJawaban = jwbAdaKTP, JawabanUser = "ADA" });
							Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("AdaKepemilikanRumah", "Ada Bukti Kepemilikan Rumah?", 2, "RADIOBUTTON", "G0002") { ListJawaban = jwbAdaKTP, JawabanUser = "ADA" });


							Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("JadwalSurvey", "Jadwal Survey", 1, "DATE", "G0002"));
							Items_soal.Add(new TalsaVex.Service.Respons.Pertanyaan("TglPelunasan", "Tanggal Pelunasan DP / Tunai", 1, "DATE", "G0002"));

						}

						foreach (TalsaVex.Service.Respons.Pertanyaan p in Items_soal)
						{
							bool isFind = false;
							foreach (GroupPertanyaan gp in Master_GroupSoal)
							{
								if (gp.cekData(p))
								{
									isFind = true;
									break;
								}
							}
							if (!isFind)
							{
								Master_GroupSoal.Add(new GroupPertanyaan(p));
							}

						}
						Items_GroupSoal.Add(Master_GroupSoal[0]);
						customPertanyaan.LoadData(Items_GroupSoal[counterSOal].ListPertanyaan, true);
					}
					else
					{
						layoutMenu.IsVisible = true;
						layoutApproveDiskon.IsVisible = true;
						layoutLoading.IsVisible = false;
						// The master summary loads before the detail grid; both are awaited inside
						// the loading dialog.
						await LoadMasterDiskon();
						await LoadDetailDiskon();
					}

				}
				catch (Exception)
				{


				}
			}
		}


		/// <summary>
		/// Fills the detail grid. The first ReportList row from GetDetailPengajuanDiskon is used
		/// only for addHeader; every later row goes into both listData and ListMasterCustomer.
		/// Example: 4 rows give one header and 3 data rows. An empty result leaves the grid empty
		/// with no header.
		/// </summary>
		private async Task LoadDetailDiskon()
		{
			try
			{

				List<TalsaVex.Service.Respons.ReportList> lsRes = await GetDetailPengajuanDiskon();
				int i = 0;
				if (listData.Count > 0)
				{
					listData.Clear();
				}
				if (ListMasterCustomer.Count > 0)
				{
					ListMasterCustomer.Clear();
				}

				// Existing columns are cleared before addHeader so that reloading does not stack
				// headers.
				if (dataGridDiskon.Columns.Count > 0)
				{
					dataGridDiskon.clearColumnHeader();
				}

				foreach (TalsaVex.Service.Respons.ReportList rl in lsRes)
				{
					if (i == 0)
					{
						addHeader(rl);
					}
					else
					{
						listData.Add(rl);
						ListMasterCustomer.Add(rl);
					}

					i++;
				}

				dataGridDiskon.ItemsSource = listData;
			
			}
			catch
			{


			}

		}
		/// <summary>
		/// Fills the summary list above the chat controls. With isReload false, it reuses the
		/// listDataPengajuan already held instead of calling the service again.
		/// </summary>
		private async Task LoadMasterDiskon(bool isReload=true)
		{
			try
			{
				if (isReload)
				{
					listDataPengajuan = await GetPengajuanDiskonList();
				}
				
				List<ModelUmum> list = new List<ModelUmum>();
				double height;
				
				
				
				if (isShowAllData)
				{
					// In show-all mode, the row whose Kode is "nama" (any case) goes to the name
					// label instead of the list. For other rows, a non-empty Data value replaces
					// Kode as the caption.
					foreach (ModelUmum mu in listDataPengajuan)
					{
						if (mu.Kode.ToLower().Equals("nama"))
						{
							lblNamaCust.Text = mu.Keterangan;
						}
						else
						{
							string kode = mu.Kode;
							if (StaticItems.CekNotEmpty(mu.Data))
							{
								kode = mu.Data;
							}
							list.Add(new ModelUmum() { Kode = kode, Keterangan = mu.Keterangan });
						}
					}
				}
				else
				{
					lblNamaCust.Text = custData.Nama;
					list.Add(new ModelUmum() { Kode = "Nominal", Keterangan = dataPengajuan.NominalDiskon});
					list.Add(new ModelUmum() { Kode = "Wilayah", Keterangan = dataPengajuan.Wilayah });
					list.Add(new ModelUmum() { Kode = "Keterangan", Keterangan = dataPengajuan.Keterangan });
					list.Add(new ModelUmum() { Kode = "Bonus", Keterangan = dataPengajuan.Bonus });
					list.Add(new ModelUmum() { Kode = "Komisi", Keterangan = dataPengajuan.KomisiName+" "+StaticItems.Separator(dataPengajuan.NominalKomisi) });
					list.Add(new ModelUmum() { Kode = "Janji Bayar", Keterangan = dataPengajuan.TglJanjiBayar });
					list.Add(new ModelUmum() { Kode = "Status", Keterangan = dataPengajuan.StatusPengajuan });
					list.Add(new ModelUmum() { Kode = "Unit", Keterangan = dataPengajuan.KetUnit });
				}
				// About 20.5 units per row, capped at 300. Example: 8 rows give 164; 15 rows would
				// give 307.5 and are cut to 300.
				height = list.Count * 20.5;
				if(height > 300)
				{
					height = 300;
				}
				listViewDataPengajuan.HeightRequest	= height;
				listViewDataPengajuan.ItemsSource	= list;
				// Messaging and the action button are enabled only while the status is exactly
				// "Pengajuan". This reads dataPengajuan in both branches, even when the rows came
				// from listDataPengajuan.
				if (dataPengajuan.StatusPengajuan.Equals("Pengajuan"))
				{
					entrySend.IsEnabled = true;
					btnSendMessage.IsEnabled = true;
					btnAction.IsEnabled = true;
					
				}
				else
				{
					entrySend.IsEnabled = false;
					btnSendMessage.IsEnabled = false;
					btnAction.IsEnabled = false;


				}
			}
			catch
			{


			}
		}

		/// <summary>
		/// Posts a notification (judul, pesan) for KodeCust to the kodePaket endpoint and returns
		/// whether it counts as sent. kodestaff is null when no staff is logged in.
		/// </summary>
		async Task<bool> SendNotifCust(string judul, string pesan, string kodePaket = "SendNotifDisc")
		{
			bool result = false;
			try
			{
				Dictionary<string, string> data = new Dictionary<string, string>()
								{
										{"token", "<API_TOKEN>" },
										{"kodecust", KodeCust },
										{"kodestaff", MelsaFen.App.StaffLogin?.KodeStaff },
								};
				data.Add("judul", judul);
				data.Add("pesan", pesan);
				ResponseMain respon = await WebService.PostApiURL<ResponseMain>(kodePaket, data);

				// Success requires both the transport message "success" and a response status of
				// "true", compared without regard to case.
				if (WebService.pesan.ToLower().Equals("success") && respon.status.ToLower().Equals("true"))
				{
					Global.ShowLog("Sukses Send ");
					result = true;
				}
				else
				{
					// A "false" status with the message "kode kosong" is also reported as true, so
					// callers go on as if the send succeeded. Any other failure, or an exception
					// such as a null respon, returns false.
					if (respon.status.ToLower().Equals("false") && respon.pesan.ToLower().Equals("kode kosong"))
					{
						Global.ShowLog("Gagal Send ");
						result = true;
					}
					else
					{
						Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + respon.pesan);

					}
				}
			}
			catch { }
			return result;
		}

        /// <summary>
        /// Takes a name and value but has an empty body, so calling it changes nothing.
        /// </summary>
        public void addDataPengajuan(string name, string value)
        {
            
        }
    }
}
