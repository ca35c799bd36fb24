/*
 * Lets the user change the service types of one booking. The constructor stores the booking and a
 * list of answer records. On first appearance, CekNopolBooking builds the checkboxes and radio
 * items, then queries BOOKINGCEKNOPOL9 until it succeeds or is cancelled. It marks the user's
 * earlier choices blue and disables types booked by others or blocked by a PKB. The checkbox
 * handlers keep Items_ServiceType and isFoggingOnly in step with the ticks, and the radio keeps
 * sbetype. Saving turns the new and previous selections into sorted comma strings, validates them
 * and posts BOOKINGMODIFSERVICE.
 */
namespace TalsaVex.PageBooking {
	[global::Xamarin.Forms.Xaml.XamlCompilation (global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class PageServiceType : global::Xamarin.Forms.ContentPage {
		private TalsaVex.Service.Respons.Booking dataBooking;
		public System.Collections.Generic.List<string> Items_ServiceType;
		/// <summary>
		/// Earlier selections made by the logged-in user, as loaded from the server; cleared and
		/// refilled on each successful load and sent as the previous value on save.
		/// </summary>
		public System.Collections.Generic.List<string> Items_ServiceTypeLast;
		public System.Collections.Generic.List<TalsaVex.Service.Respons.Jawaban> ListServiceType;
		public bool isFoggingOnly;
		/// <summary>
		/// Replaces the plain "SBE" entry when lists are joined in arrayToSTR; set from a server
		/// Keterangan containing SBE or from the chosen radio item's Kode.
		/// </summary>
		private string sbetype = "";
		public PageServiceType (TalsaVex.Service.Respons.Booking booking = null, System.Collections.Generic.List<TalsaVex.Service.Respons.Jawaban> service = null)
		{
			this.InitializeComponent ();
			base.Title = "Edit Service";
			this.Items_ServiceType = new System.Collections.Generic.List<string> ();
			this.Items_ServiceTypeLast = new System.Collections.Generic.List<string> ();
			this.ListServiceType = service;
			this.dataBooking = booking;
		}
		protected override void OnAppearing ()
		{
			base.OnAppearing ();
			// Builds the controls only while the layout is empty, so returning to the page does
			// not add a second set of checkboxes and radio items.
			if ((this.layoutCheckBoxService.Children.Count) <= (0)) {
				this.CekNopolBooking ();
			}
		}
		private void radioAction_OnChangeSelected (object sender, MelsaFen.EvraRex.ItemModel e)
		{
			this.sbetype = e.Kode;
		}
		private void OnButtonCancel_Clicked (object sender, global::System.EventArgs e)
		{
			try {
				base.Navigation.PopAsync ();
			} catch {
			}
		}
		public async void CekNopolBooking ()
		{
			bool cancelLoad = false;
			// The cancel callback only sets cancelLoad, which ends the retry loop after the
			// current attempt finishes.
			using ((global::Acr.UserDialogs.UserDialogs.Instance.Loading ("Loading...", () => cancelLoad = true, "Cancel", true))) {
				var arrTipe = new System.Collections.Generic.List<TalsaVex.Service.Respons.Jawaban> ();
				try {
					// If ListServiceType is null, the foreach throws after the fogging box is
					// added; the catch swallows it, leaving no other boxes and no radio items.
					var checkBoxWithImage1 = new MelsaFen.EvraRex.RFCheckBox {
						
						TextColor = global::Xamarin.Forms.Color.Black,
						TitleSize = 16,
						Text = "FOGGING ONLY",

					};
					checkBoxWithImage1.onChecked += AnswerFOChecked;
					this.layoutCheckBoxService.Children.Add (checkBoxWithImage1);
					foreach (var item in this.ListServiceType) {
						// Records with KodePertanyaan "1" become checkboxes; all others are kept
						// in arrTipe as SBE radio options.
						if (item.KodePertanyaan == "1") {
							var checkBoxWithImage = new MelsaFen.EvraRex.RFCheckBox {
								
								TextColor = global::Xamarin.Forms.Color.Black,
								TitleSize = 16,
								Text = item.Keterangan,

							};
							checkBoxWithImage.onChecked += AnswerChecked;
							this.layoutCheckBoxService.Children.Add (checkBoxWithImage);
						} else {
							arrTipe.Add (item);
						}
					}
					this.layoutCheckBoxService.Children.Add (new global::Xamarin.Forms.Label {
						Text = "NB:Jika Fogging Only di check, Maka yang lain akan disable(tidak bisa di pilih). \nWarna biru adalah pilihan service sebelumnya.",
						TextColor = global::Xamarin.Forms.Color.Gray,
						Margin = new global::Xamarin.Forms.Thickness (5, 10, 5, 5),
					});
					foreach (var item in arrTipe) {
						this.radioSBE.AddItem (new MelsaFen.EvraRex.ItemModel (item.Keterangan, item.Kode));
					}
				} catch {
				}
				bool successLoad = false;
				// The loading dialog stays up while the request repeats after each warning until a
				// load succeeds or the user cancels it.
				do {
					try {
						var arg = new System.Collections.Generic.Dictionary<string, string> () {
							 {"params[0]" ,this.dataBooking.NOPOL},
							 {"params[1]" ,"%"},
							 {"params[2]" ,this.dataBooking.TglBooking}
						};
						var drafts = await WebService.PostApiLoad<TalsaVex.Service.Respons.Booking>("BOOKINGCEKNOPOL9", arg, false);
						if (WebService.pesan.ToLower ().Equals ("success")) {
							successLoad = true;
							bool isSBE = false;
							if ((this.Items_ServiceTypeLast.Count) > (0)) {
								// Clearing before refilling keeps a repeated load from duplicating
								// earlier selections.
								this.Items_ServiceTypeLast.Clear ();
							}
							// Strips suffixes left by an earlier load and resets every box to
							// enabled and black, removing old blue marks, before the server state
							// is applied again.
							EnableCheckBox (" (Book by Other)");
							EnableCheckBox (" (Ada PKB)");
							// A result with Kode "ADAPKB" flags an existing PKB. A result created
							// by the current user is a previous choice, so it turns blue and is
							// recorded. Any other result disables its box with "(Book by Other)".
							foreach (var item in drafts.result) {
								if (item.Kode.Equals ("ADAPKB")) {
									isSBE = true;
								} else if (item.CreateBy.Equals (MelsaFen.App.StaffLogin.UserName)) {
									if (item.Keterangan.Contains ("SBE")) {
										this.sbetype = item.Keterangan;
										sbeLayout.IsVisible = true;
									}
									CheckedCheckBox (item.Keterangan);
									this.Items_ServiceTypeLast.Add (item.Keterangan);
								} else {
									DisableCheckBox (item.Keterangan, "(Book by Other)");
								}
							}
							// Disables only the box whose text is exactly SERVICE; other boxes
							// fail both the match and the SERVICE test.
							if (isSBE) {
								DisableCheckBox ("SERVICE", "(Ada PKB)");
							}
							if (MelsaFen.App.isSales) {
								VisibleCheckBox ("WARRANTY", false);
							}
							Global.ShowLog ("SBE Type: " + this.sbetype);
							int index = 0;
							int a = 0;
							// Rebuilds the radio list so the item whose Kode matches sbetype
							// case-insensitively starts checked, e.g. sbetype "sbe20" checks Kode
							// "SBE20".
							if (StaticItems.CekNotEmpty (this.sbetype)) {
								this.radioSBE.ClearItems ();
								foreach (var item in arrTipe) {
									var isChecked = false;
									if (item.Kode.ToUpper ().Equals (this.sbetype.ToUpper ())) {
										index = a;
										isChecked = true;
									}
									this.radioSBE.AddItem (new MelsaFen.EvraRex.ItemModel (item.Keterangan, item.Kode) {
										IsChecked = isChecked,
									});
									a++;
								}
							}
						}
					} catch {
						successLoad = false;
					}
					// The alert is awaited before the loop repeats, so each failed attempt needs a
					// tap before the next request.
					if (!successLoad && !cancelLoad) {
						await this.DisplayAlert ("Warning", "Please Check Your Internet", "OK");
					}
				} while (!successLoad && !cancelLoad);
			}
		}
		async void OnButtonSaveService_Clicked (object sender, global::System.EventArgs e)
		{
			// A ticked FOGGING ONLY box replaces the whole selection with "FOGGING".
			var type1 = arrayToSTR (this.Items_ServiceType);
			if (isFoggingOnly) {
				type1 = "FOGGING";
			}
			// Both strings come from arrayToSTR, which sorts first, so the same set in any tick
			// order compares equal: [SERVICE, AC] and [AC, SERVICE] both give "AC,SERVICE".
			var type2 = arrayToSTR (this.Items_ServiceTypeLast);
			if (!StaticItems.CekNotEmpty (type1)) {
				await this.DisplayAlert ("Warning", "Silahkan Pilih Pekerjaan yang tersedia", "OK");
			} else if (type1.Equals (type2)) {
				await this.DisplayAlert ("Warning", "Typo Service Sama dengan yang sebelumnya ", "OK");
			} else if (!StaticItems.CekNotEmpty (this.entryKeteranganService.Text)) {
				await this.DisplayAlert ("Warning", "Keterangan tidak boleh kosong", "OK");
			} else {
				var cek = await this.DisplayAlert ("Confirm", "Do you want to Change Service Type this Booking?", "Yes", "No");
				if (cek) {
					using ((global::Acr.UserDialogs.UserDialogs.Instance.Loading ("Loading...", null, "Cancel", true))) {
						try {
							var userName = MelsaFen.App.staffLogin.UserName;
							var kodeStaff = MelsaFen.App.staffLogin.KodeStaff;
							var arg = new System.Collections.Generic.Dictionary<string, string> () {
								 {"params[0]" ,dataBooking.Kode},
								 {"params[1]" ,userName},
								 {"params[2]" ,type1},
								 {"params[3]" ,type2},
								 {"params[4]" ,this.entryKeteranganService.Text}
							};
							Global.ShowLog ("params[0]" + dataBooking.Kode + " params[1]" + userName + " params[2]" + type1 + " params[3]" + type2 + " params[4]" + this.entryKeteranganService.Text);

							var draft = await WebService.PostApiLoad<TalsaVex.Service.ResponseMain>("BOOKINGMODIFSERVICE", arg, false);
							// Success needs both the transport message "success" and a response
							// status of "true"; a null draft throws and lands in the catch below.
							if (WebService.pesan.ToLower ().Equals ("success") && draft.status.ToLower ().Equals ("true")) {
								// Sets a static flag in StaticItems before the page pops.
								StaticItems.adaSuksesEditService = true;
								Global.ShowLog ("Sukses Simpan ");
								await this.DisplayAlert ("Success", "Success Change Service!", "Oke");
								try {
									await this.Navigation.PopAsync ();
								} catch {
								}
							} else {
								Global.ShowLog ("Gagal Simpan : " + WebService.pesan + " <> " + draft.pesan);
								await this.DisplayAlert ("Info", "Some Proses Failed, Please Submit again!", "Oke");
							}
						} catch (global::System.Exception ex) {
							await this.DisplayAlert ("Warning", "Some Proses Failed, Please Submit again!", "Oke");
							Global.ShowLog ("Gagal Simpan : " + ex.Message);
						}
					}
				}
			}
		}
		/// <summary>
		/// Sorts the given list in place, so calling it also reorders Items_ServiceType or
		/// Items_ServiceTypeLast. It swaps "SBE" for sbetype and joins with commas, giving "" for
		/// an empty list. Example: ["SBE","AC"] with sbetype "SBE20" sorts to ["AC","SBE"] and
		/// returns "AC,SBE20".
		/// </summary>
		public string arrayToSTR (System.Collections.Generic.List<string> list)
		{
			var a = "";
			list.Sort ();
			foreach (var item in list) {
				var i = item;
				if (i.Equals ("SBE")) {
					i = this.sbetype;
				}
				a += ((a.Equals ("")) ? "" : ",") + i;
			}
			return a;
		}
		private void AnswerChecked (object sender, MelsaFen.EvraRex.ItemModel e)
		{
			var holder = (MelsaFen.EvraRex.RFCheckBox)sender;
			Global.ShowLog ("CheckBox: " + holder.Text + " <> " + holder.IsChecked.ToString ());
			try {
				if (holder.IsChecked) {
					// The box's current text is stored, so a box whose text carries a suffix is
					// stored with that suffix.
					this.Items_ServiceType.Add (holder.Text);
				} else {
					this.Items_ServiceType.Remove (holder.Text);
				}
			} catch {
			}
			// The SBE radio section is shown only while the SBE box is ticked.
			if (holder.Text.Equals ("SBE")) {
				sbeLayout.IsVisible = holder.IsChecked;
			}
		}
		private void AnswerFOChecked (object sender, MelsaFen.EvraRex.ItemModel e)
		{
			var holder = (MelsaFen.EvraRex.RFCheckBox)sender;
			if (holder.Text.Equals ("FOGGING ONLY")) {
				this.DisableCheckBox (holder.IsChecked);
				isFoggingOnly = holder.IsChecked;
			}
		}
		/// <summary>
		/// Toggles every checkbox except the fogging box and boxes whose text contains parentheses,
		/// which carry a server-set suffix. Blue earlier choices keep their colour. The Label child
		/// fails the cast, and the inner catch skips it.
		/// </summary>
		public void DisableCheckBox (bool checkedFO = false)
		{
			try {
				foreach (var item in this.layoutCheckBoxService.Children) {
					try {
						var data = (MelsaFen.EvraRex.RFCheckBox)item;
						if (!data.Text.Equals ("FOGGING ONLY") && !data.Text.Contains ("(") && !data.Text.Contains (")")) {
							data.IsEnabled = !checkedFO;
							if (!data.TextColor.Equals (global::Xamarin.Forms.Color.Blue)) {
								data.TextColor = (checkedFO) ? global::Xamarin.Forms.Color.Gray : global::Xamarin.Forms.Color.Black;
							}
						}
					} catch {
					}
				}
			} catch {
			}
		}
		/// <summary>
		/// Disables boxes for one server type and appends the suffix. "FOGGING" targets the fogging
		/// box, and an exact upper-case match disables that box and stops. Until that match, the
		/// SERVICE box is also disabled unless the name is AUTODETAILING, REMAP ECU or TOWING.
		/// Example: with boxes FOGGING ONLY, SERVICE, AC and name "AC", SERVICE is disabled before
		/// AC; if SERVICE came after AC, the break would skip it.
		/// </summary>
		public void DisableCheckBox (string name = "", string replace = "")
		{
			try {
				// Any SBE variant such as "SBE20" targets the single SBE box.
				if (name.Contains ("SBE")) {
					name = "SBE";
				}
				foreach (var item in this.layoutCheckBoxService.Children) {
					try {
						var data = (MelsaFen.EvraRex.RFCheckBox)item;
						if (data.Text.Equals ("FOGGING ONLY") && name.Equals ("FOGGING")) {
							data.IsEnabled = false;
							data.TextColor = global::Xamarin.Forms.Color.Gray;
							if (!replace.Equals ("")) {
								data.Text += " " + replace;
							}
						} else if (!data.Text.Equals ("FOGGING ONLY") && data.Text.Equals (name.ToUpper ())) {
							data.IsEnabled = false;
							data.TextColor = global::Xamarin.Forms.Color.Gray;
							if (!replace.Equals ("")) {
								data.Text += " " + replace;
							}
							break;
						} else {
							if (data.Text.Equals ("SERVICE") && !name.Equals ("AUTODETAILING") && !name.Equals ("REMAP ECU") && !name.Equals ("TOWING")) {
								data.IsEnabled = false;
								data.TextColor = global::Xamarin.Forms.Color.Gray;
								if (!replace.Equals ("")) {
									data.Text += " " + replace;
								}
							}
						}
					} catch {
					}
				}
			} catch {
			}
		}
		/// <summary>
		/// Only the first box whose text equals the upper-cased name changes visibility.
		/// </summary>
		public void VisibleCheckBox (string name = "", bool isVisible = true)
		{
			try {
				if (name.Contains ("SBE")) {
					name = "SBE";
				}
				foreach (var item in this.layoutCheckBoxService.Children) {
					try {
						var data = (MelsaFen.EvraRex.RFCheckBox)item;
						if (data.Text.Equals (name.ToUpper ())) {
							data.IsVisible = isVisible;
							break;
						}
					} catch {
					}
				}
			} catch {
			}
		}
		/// <summary>
		/// DisableCheckBox appends " " plus the suffix, so passing " (Book by Other)" here restores
		/// the text: "AC (Book by Other)" becomes "AC".
		/// </summary>
		public void EnableCheckBox (string replace = "")
		{
			try {
				foreach (var item in this.layoutCheckBoxService.Children) {
					try {
						var data = (MelsaFen.EvraRex.RFCheckBox)item;
						data.IsEnabled = true;
						data.TextColor = global::Xamarin.Forms.Color.Black;
						if (!replace.Equals ("")) {
							string a = data.Text;
							a = a.Replace (replace, "");
							data.Text = a;
						}
					} catch {
					}
				}
			} catch {
			}
		}
		/// <summary>
		/// Only colours the matching box blue to mark an earlier choice; it does not tick it, so
		/// Items_ServiceType starts empty.
		/// </summary>
		public void CheckedCheckBox (string name = "")
		{
			try {
				foreach (var item in this.layoutCheckBoxService.Children) {
					try {
						if (name.Contains ("SBE")) {
							name = "SBE";
						}
						var data = (MelsaFen.EvraRex.RFCheckBox)item;
						if (!data.Text.Equals ("FOGGING ONLY") && data.Text.Equals (name.ToUpper ())) {
							data.TextColor = global::Xamarin.Forms.Color.Blue;
							break;
						}
					} catch {
					}
				}
			} catch {
			}
		}
	}
}
