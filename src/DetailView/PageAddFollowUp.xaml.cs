/*
 * Collects a follow-up for one customer: the user picks an action, enters a note and, for SPK, an
 * SPK code, a promise date and a payment type, then submits. Submit asks the server for incomplete
 * data for that customer and status. If any comes back, a question flow opens; otherwise the
 * follow-up is saved directly. Questions are grouped by proses into Master_GroupSoal, and
 * Items_GroupSoal holds the groups on the current path, with counterSOal indexing the shown group.
 * An answered group may name a next proses whose groups are appended; when none remain, answers
 * are flattened into Items_Review and sent with the follow-up.
 */
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.DetailView {

	
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PageAddFollowUp : ContentPage {

        /// <summary>
        /// Flat question list loaded by LoadDataSoal, copied to StaticItems.Items_soal only when
        /// the load reports no error.
        /// </summary>
        public List<Pertanyaan> Items_soal;
        /// <summary>
        /// Answered questions gathered from every group on the path just before saving;
        /// simpanFollowUp serializes them.
        /// </summary>
        public List<Pertanyaan> Items_Review;
        /// <summary>
        /// Groups on the current path in display order. NextQuestionProses appends to it and
        /// ProsesBack removes from it. The entries are the same objects held in Master_GroupSoal,
        /// so answers written by setJawaban show in both lists.
        /// </summary>
        public List<GroupPertanyaan> Items_GroupSoal;
        /// <summary>
        /// Every group built from Items_soal; LoadDataSoal builds it only while it is empty, so it
        /// must be cleared before a rebuild.
        /// </summary>
        public List<GroupPertanyaan> Master_GroupSoal;
        public int counterSOal;
        /// <summary>
        /// Result of GetDataBelumUpdate for the last submit; LoadDataSoal reads it to decide which
        /// S0003 questions are kept, so it must be set before LoadDataSoal runs.
        /// </summary>
        List<ModelUmum> listData;
        /// <summary>
        /// Kode of the selected action; the value "SPK" switches on the SPK checks at submit and
        /// save.
        /// </summary>
        string status = "";
        string pembayaran = "";
        string kodePelanggan = "";
        string[] ItemTunai = {"PELUNASAN", "SEBAGIAN PEMBAYARAN"};



        /// <summary>
        /// kodecust becomes kodePelanggan, the first parameter of both the incomplete-data query
        /// and the save.
        /// </summary>
        public PageAddFollowUp(string kodecust = "") {
			InitializeComponent ();

            Title = "Follow UP";
            kodePelanggan = kodecust;
			counterSOal = 0;
			Items_soal = new List<Pertanyaan>();
			Items_Review = new List<Pertanyaan>();
			Items_GroupSoal = new List<GroupPertanyaan>();
			Master_GroupSoal = new List<GroupPertanyaan>();
            pembayaran = "";
			foreach (string data in ItemTunai) {
				radioJanjiBayar.AddItem(data);
			}

            // Each item pairs shown text with a kode. The kode reaches status through
            // radioAction_OnChangeSelected, while the save sends TextSelected.
            radioAction.AddItem(new MelsaFen.EvraRex.ItemModel("FOLLOW UP", "FOLLOWUP"));
            radioAction.AddItem(new MelsaFen.EvraRex.ItemModel("PROSPECT", "PROSPECT"));
            radioAction.AddItem(new MelsaFen.EvraRex.ItemModel("HOTPROSPECT LOW", "HOTPROSPECTLOW"));
            radioAction.AddItem(new MelsaFen.EvraRex.ItemModel("HOTPROSPECT MEDIUM", "HOTPROSPECTMED"));
            radioAction.AddItem(new MelsaFen.EvraRex.ItemModel("HOTPROSPECT HIGH", "HOTPROSPECTHIGH"));
            radioAction.AddItem(new MelsaFen.EvraRex.ItemModel("SPK", "SPK"));
        }

		/// <summary>
		/// Hardware back steps back one question group, then hides the question layout. Only when
		/// neither applies does it return false, letting the page be popped. This path leaves
		/// Items_GroupSoal as it is, whereas OnButtonBack_Clicked first trims groups through
		/// ProsesBack.
		/// </summary>
		protected override bool OnBackButtonPressed() {
			bool result = true;
			if (counterSOal > 0) {
				counterSOal--;
				customPertanyaan.LoadData(Items_GroupSoal[counterSOal].ListPertanyaan);
				result = true;
			} else if (layoutPertanyaan.IsVisible) {
				layoutPertanyaan.IsVisible = false;
				result = true;
			} else {
				result = false;
			}
			return result;
		}

		void radioAction_OnChangeSelected(object sender, MelsaFen.EvraRex.ItemModel e) {
			status = e.Kode;
			stackKodeSPK.IsVisible = status.Equals("SPK");
        }
		/// <summary>
		/// Left-pads with zeros to six characters, then prefixes "00001/01/" unless already
		/// present. For example, "123" becomes "000123" and then "00001/01/000123". Null or empty
		/// gives "00001/01/000000"; codes of six or more characters are not padded.
		/// </summary>
		public string getKodeSPK(string kode) {
			try {
				if (string.IsNullOrEmpty(kode)) {
					kode = "";
				}
				for (int x = kode.Length; x < 6; x++) {
					kode = "0" + kode;
				}
				if (!kode.Contains("00001/01")) {
					kode = "00001/01/" + kode;
				}
			} catch {

			}
			return kode;
		}

        /// <summary>
        /// Inside the question flow it trims the groups of the proses being left, steps counterSOal
        /// back and reloads. From the first group it only hides the layout. Outside the flow it
        /// pops the page.
        /// </summary>
        void OnButtonBack_Clicked(object sender, EventArgs e) {
			if (layoutPertanyaan.IsVisible) {
				if (counterSOal > 0) {
					// Called before the decrement so both indexes still refer to the current and
					// the previous group.
					ProsesBack(Items_GroupSoal[counterSOal].Proses, Items_GroupSoal[counterSOal - 1].Proses);
					counterSOal--;
					customPertanyaan.LoadData(Items_GroupSoal[counterSOal].ListPertanyaan);
				} else {
					layoutPertanyaan.IsVisible = false;
				}
			} else {
				try {
					Navigation.PopAsync();
				} catch {
				}
			}
		}

		/// <summary>
		/// When the two codes differ, every group of kodelast is removed from Items_GroupSoal. The
		/// scan runs backward so RemoveAt does not skip entries. nextProses is set back to
		/// kodelast, so moving forward again re-adds those groups. Equal codes change nothing.
		/// </summary>
		public void ProsesBack(string kodelast, string kodenew) {
			try {
				// Both codes are upper-cased here, so codes differing only in case count as
				// the same proses.
				if (!kodelast.ToUpper().Equals(kodenew.ToUpper())) {
					customPertanyaan.nextProses = kodelast;
					for (int x = Items_GroupSoal.Count - 1; x >= 0; x--) {
						try {
							if (Items_GroupSoal[x].Proses.ToUpper().Equals(kodelast.ToUpper())) {
								Global.ShowLog("Clear Proses : " + kodelast + " <> " + Items_GroupSoal[x].GroupPage.ToString());
								Items_GroupSoal.RemoveAt(x);
							}
						} catch (Exception ed) {
							Global.ShowLog("error Clear Proses : " + kodelast + "<>" + ed.Message);
						}
					}
				}
			} catch {
			}
		}

		/// <summary>
		/// Moves to the next group already on the path. At the end it appends the groups for the
		/// current nextProses and recurses to show the first of them. When nothing is appended, it
		/// asks to save and flattens all answers into Items_Review in path order.
		/// </summary>
		public async void ProsesNext() {
			if (counterSOal + 1 < Items_GroupSoal.Count) {
				counterSOal++;
				customPertanyaan.LoadData(Items_GroupSoal[counterSOal].ListPertanyaan);
			} else {
				int datax = NextQuestionProses(customPertanyaan.nextProses);
				customPertanyaan.ClearNext();
				if (datax > 0) {
					ProsesNext();
				} else {
					var check = await DisplayAlert("Confirm", "Apakah anda ingin mengimpan FollowUp ini?", "Yes", "No");
					if (check) {
						Items_Review.Clear();
						foreach (GroupPertanyaan data in Items_GroupSoal) {
							foreach (Pertanyaan dataPertanyaan in data.ListPertanyaan) {
								Items_Review.Add(dataPertanyaan);
							}
						}
						simpanFollowUp();
					}
				}
			}
		}

		/// <summary>
		/// Posts the customer code and statusCust to GETDATABELUMLENGKAP. Result items are copied
		/// only when the service reports success and returns at least one. Any exception yields an
		/// empty list, which makes submit skip the questions and save directly.
		/// </summary>
		public async System.Threading.Tasks.Task<List<ModelUmum>> GetDataBelumUpdate(string statusCust) {
			List<ModelUmum> datalist = new List<ModelUmum>();
			try {
				Dictionary<string, string> param = new Dictionary<string, string>() {
					{ "params[0]",kodePelanggan},
					{ "params[1]",statusCust},
				};
				ModelUmum data = await WebService.PostApiLoad<ModelUmum>("GETDATABELUMLENGKAP", param);
				if (WebService.pesan.ToLower().Equals("success") && data.result.Count>0) {
					foreach(ModelUmum item in data.result) {
						datalist.Add(item);
					}
				}
			} catch { }
			return datalist;
		}

		/// <summary>
		/// Checks run in order: action and note present; for SPK, a code, a promise date later than
		/// today and a payment type; then a note under 255 characters. After that, the first press
		/// with incomplete data opens the questions, and later presses store the current answers
		/// and advance.
		/// </summary>
		async void OnButtonSubmit_Clicked(object sender, EventArgs e) {
			if (!notNull(status)) {
				// Falls back to the radio's ValueSelected when no change event has set status.
				status = radioAction.ValueSelected;
			}
			if (notNull(status) && notNull(entryKeterangan.Text)) {
                DateTime jadwal = DateTime.Now.Date;
                try {
					// Date is nullable; with no date picked, .Value throws and jadwal stays today,
					// which the SPK check then rejects.
					jadwal = tanggalJanjiBayar.Date.Value.Date;
				} catch {

				}
				if (status.Equals("SPK") && !notNull(entryKodeSPK.Text)) {
					await DisplayAlert("Warning", "Silahkan Isi Kodenota/Nomor SPK!", "Ok");
				} else if (status.Equals("SPK") && DateTime.Compare(jadwal, DateTime.Now.Date) <= 0) {
					await DisplayAlert("Warning", "Silahkan Isi Tanggal Janji Bayar!", "Ok");
				} else if (status.Equals("SPK") && !StaticItems.CekNotEmpty(pembayaran)) {
					await DisplayAlert("Warning", "Silahkan Isi Jenis Pembayaran!", "Ok");
				} else if (entryKeterangan.Text.Length >= 255) {
					await DisplayAlert("Warning", "Data keterangan terlalu panjang", "Ok");
				} else {
					using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading...")) {
						try {
							listData = await GetDataBelumUpdate(status);
							if (listData.Count > 0) {
								if (layoutPertanyaan.IsVisible) {
									if (customPertanyaan.HasAnswer()) {
										setJawaban(customPertanyaan.listJawabanUser, counterSOal);
										Global.ShowLog("Next Proses : " + customPertanyaan.nextProses);
										ProsesNext();
                                    } else {
                                        await DisplayAlert("Warning", "Please Select your Answer!", "Ok");
                                    }
								} else {
									LoadDataSoal();
									layoutPertanyaan.IsVisible = true;
								}
							} else {
								bool checkData = await DisplayAlert("Confirm", "Apakah anda ingin mengimpan Follow Up ini?", "Yes", "No");
								if (checkData) {
									simpanFollowUp();
								}
							}
						} catch {

						}
					}
				}
			} else {
				await DisplayAlert("Info", "Silahkan isi input data!", "Ok");
			}
		}

		/// <summary>
		/// True only for strings with at least one non-whitespace character; null, "" and "  " give
		/// false.
		/// </summary>
		public bool notNull(string data) {
			bool hasil = false;
			if (!string.IsNullOrEmpty(data) && !string.IsNullOrWhiteSpace(data)) {
				hasil = true;
			}
			return hasil;
		}

		/// <summary>
		/// Strips spaces from the entered code, asks CEKNOTASPKNEW about it and shows the result.
		/// With several results the loop overwrites the label, so the last one is shown. A
		/// non-success reply hides the label.
		/// </summary>
		async void OnButtonCekSPK_Clicked(object sender, EventArgs e) {
			using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading...")) {
				try {
					string kode = entryKodeSPK.Text;
					try {
						kode = kode.Replace(" ", "");
					} catch {

					}
					Dictionary<string, string> param4 = new Dictionary<string, string>() {
							{ "params[0]", kode}
						};
					FollowUP data = await WebService.PostApiLoad<FollowUP>("CEKNOTASPKNEW", param4);
					if (WebService.pesan.ToLower().Equals("success")) {
						Global.ShowLog("Customer : " + data.result.Count.ToString());
						if (data.result.Count > 0) {
							foreach (FollowUP item in data.result) {
								labelStatusCek.Text = "Nama STNK : " + item.Keterangan + "\nNama Debitur : " + item.KodeCust;
							}
						} else {
							labelStatusCek.Text = "Kode SPK Tidak di temukan atau Kode SPK milik Sales lain, Silahkan hubungi bagian admin";
						}
						labelStatusCek.IsVisible = true;
					}else {
						labelStatusCek.IsVisible = false;
					}
				} catch {

				}
			}
		}	
	

		/// <summary>
		/// For SPK the code is checked again. The save goes ahead if any result has Status "free",
		/// taking kodenota from the last free one; otherwise pesan is shown, which a non-free
		/// result replaces with the already-used message. The follow-up then goes to CUSTFOLLOWUP
		/// and counts as saved only when the service message is success and the returned status is
		/// "true".
		/// </summary>
		public async void simpanFollowUp() {
			using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading...")) {
				try {
					bool isSimpan = true;
					string kodenota = "";
					string pesan = "Kode SPK Tidak di temukan atau Kode SPK milik Sales lain, Silahkan hubungi bagian admin";
					if (status.Equals("SPK")) {
						isSimpan = false;
						try {
							string kode = entryKodeSPK.Text;
							try {
								kode = kode.Replace(" ", "");
							} catch {

							}
							Dictionary<string, string> param4 = new Dictionary<string, string>() {
								{ "params[0]", kode}
							};
							FollowUP data = await WebService.PostApiLoad<FollowUP>("CEKNOTASPKNEW", param4);
							if (WebService.pesan.ToLower().Equals("success")) {
								Global.ShowLog("Customer : " + data.result.Count.ToString());
								if (data.result.Count > 0) {
									foreach (FollowUP item in data.result) {
										if (item.Status.Equals("free")) {
											isSimpan = true;
											kodenota = item.Kode;
										} else {
											pesan = "Nomor SPK sudah pernah ditambahankan Ke APPS, Silahakan cek apakah Nomor SPK anda sudah benar, atau hubungi bagian admin.";
										}
									}
								}
							}
						} catch { }
					}
					if (isSimpan) {
						string anwser = "";
						foreach (Pertanyaan soal in Items_Review) {
							// Builds "k1.j1,k2.j2": a comma only goes between pairs, so an empty
							// review list sends an empty string. A null Kode or JawabanUser throws
							// and ends the save with a failure message.
							anwser += (anwser.Equals("") ? "" : ",") + cekString(soal.Kode) + "." + cekString(soal.JawabanUser);
						}
						// Defaults to today when no promise date is set, in the same yyyy-MM-dd
						// form as a picked date.
						string janjiBayar = DateTime.Now.ToString("yyyy-MM-dd");
						try {
							janjiBayar = tanggalJanjiBayar.Date.Value.ToString("yyyy-MM-dd");
						} catch {

						}
						Dictionary<string, string> param4 = new Dictionary<string, string>() {
							{ "params[0]", kodePelanggan},
							{ "params[1]", radioAction.TextSelected},
							{ "params[2]", StaticItems.CekPetik(entryKeterangan.Text)},
							{ "params[3]", MelsaFen.App.staffLogin.UserName},
							{ "params[4]", kodenota},
							{ "params[5]", janjiBayar},
							{ "params[6]", pembayaran},
							{ "params[7]", anwser},
						};
						ResponseMain data = await WebService.PostApiLoad<ResponseMain>("CUSTFOLLOWUP", param4);
						if (WebService.pesan.ToLower().Equals("success") && data.status.ToLower().Equals("true")) {
							Global.ShowLog("Sukses Simpan ");
							// Flag telling other code that a new follow-up was added.
							StaticItems.adaFolllowUpBaru = true;
							await DisplayAlert("Success", "Sukses Tambah Follow UP!", "Oke");
							try {
								await Navigation.PopAsync();
							} catch {
							}
						} else {
							Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + data.pesan);
							string pesanData = StaticItems.getErrMessage(WebService.pesan, 1, "Some Proses Failed, Please Submit again!");
							await DisplayAlert("Info", pesanData, "Oke");
						}
					} else {
						await DisplayAlert("Info", pesan, "Ok");
					}
				} catch (Exception ex) {
					Global.ShowLog("Gagal Simpan : " + ex.Message);
					await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
				}
			}
		}
		/// <summary>
		/// Replaces the separators of the answer string with placeholder tokens, so "a.b,c" becomes
		/// "a&lt;titik&gt;b&lt;koma&gt;c" and cannot split a pair. Null input throws.
		/// </summary>
		public string cekString(string data) {
			return data.Replace(".", "<titik>").Replace(",", "<koma>").Replace("'", "<petiksatu>");
		}
		/// <summary>
		/// Copies each answer onto the question with the same Kode in the group at the given index;
		/// the parameter hides the field of the same name. Questions with no matching answer keep
		/// their previous JawabanUser.
		/// </summary>
		public void setJawaban(List<Pertanyaan> listJawabanUser, int counterSOal) {
			try {
				foreach (Pertanyaan pertanyaan in Items_GroupSoal[counterSOal].ListPertanyaan) {
					foreach (Pertanyaan pertanyaanUser in listJawabanUser) {
						if (pertanyaan.Kode.Equals(pertanyaanUser.Kode)) {
							pertanyaan.JawabanUser = pertanyaanUser.JawabanUser;
							break;
						}
					}
				}
			} catch (Exception es) {
				Global.ShowLog("Gagal : " + es.Message);
			}
		}
		/// <summary>
		/// Appends every master group whose proses equals next, ignoring case, and returns how many
		/// were added. An empty next gives 0, and a null next throws inside the try, also giving 0.
		/// </summary>
		public int NextQuestionProses(string next) {
			int result = 0;
			try {
				if (!next.Equals("")) {
					foreach (GroupPertanyaan data in Master_GroupSoal) {
						if (data.Proses.ToUpper().Equals(next.ToUpper())) {
							Items_GroupSoal.Add(data);
							result++;
						}
					}
				}
			} catch {
			}
			return result;
		}
		/// <summary>
		/// Loads the questions, builds the master groups once, then restarts the path at the S0003
		/// groups and shows the first. Being async void, the caller shows the layout without
		/// waiting. On a load error the user may retry, which clears both lists so the grouping is
		/// rebuilt.
		/// </summary>
		async void LoadDataSoal() {
			bool adaErrorLoad = false;
			using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading...")) {
				try {
					Items_soal = await TalsaVex.Utils.MasterData.GetDataPertanyaan();
					if (TalsaVex.Utils.MasterData.adaErrorLoad) {
						adaErrorLoad = true;
					}
				} catch (Exception e) {
					Global.ShowLog("Pesan err: " + e.Message);
				}
				try {
					if (Items_soal.Count > 0 && Master_GroupSoal.Count <= 0) {
						foreach (Pertanyaan datasoal in Items_soal) {
							bool addData = true;
							// S0003 questions are kept only when listData has a matching Kode, and
							// those go on GroupPage 1; questions of other proses are always kept.
							if (datasoal.Proses.Equals("S0003")) {
								addData = false;
								for (int i = 0; i < listData.Count; i++) {
									ModelUmum data = listData[i];
									if (datasoal.Kode.Equals(data.Kode)) {
										datasoal.GroupPage = 1;
										addData = true;
										break;
									}
								}
							}
							if (addData) {
								bool hasAdd = false;
								// hasAdd stays true once any group's cekData matches, so a matched
								// question does not create a new group.
								foreach (GroupPertanyaan data in Master_GroupSoal) {
									hasAdd = data.cekData(datasoal) || hasAdd;
								}
								if (!hasAdd) {
									Master_GroupSoal.Add(new GroupPertanyaan(datasoal));
								}
							}
						}
					}
					Items_GroupSoal.Clear();
					counterSOal = 0;
					// S0003 is the starting proses; nothing is shown if no S0003 group exists.
					NextQuestionProses("S0003");
					if (Items_GroupSoal.Count > 0) {
						customPertanyaan.LoadData(Items_GroupSoal[counterSOal].ListPertanyaan);
					}
				} catch (Exception es) {
					Global.ShowLog("Pesan err: " + es.Message);
				}
			}
			if (adaErrorLoad) {
				var check = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
				if (check) {
					Items_soal.Clear();
					Master_GroupSoal.Clear();
					LoadDataSoal();
				}
			} else {
				StaticItems.Items_soal.Clear();
				foreach (Pertanyaan item in Items_soal) {
					StaticItems.Items_soal.Add(item);
				}
			}
		}

		/// <summary>
		/// Payment type, required for SPK at submit and sent as params[6].
		/// </summary>
		void radioJanjiBayar_OnChangeSelected(object sender, MelsaFen.EvraRex.ItemModel e) {
			pembayaran = e.Kode;
		}
		

	}
}
