/*
 * Lets a logged-in staff member submit a leave or permission request made of a reason chosen in a
 * picker, a free-text description and one or more dates. Dates come from a CustomDatePicker
 * overlay, which the page shows on tap and which sends the chosen list back through the
 * MessagingCenter message "allDate". The page listens for that message only between OnAppearing
 * and OnDisappearing. On submit, izinClicked checks the inputs, joins the dates into one string,
 * asks for confirmation and posts the request through ijin. It then reads the JSON reply to decide
 * whether to close the page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Acr.UserDialogs;
using TalsaVex.Helper;
using TalsaVex.Models;
using MelsaFen;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.MainView
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PageIjin : ContentPage
	{
		public static List<ModelTanggal> selectedDate;

		/// <summary>
		/// Copies of the dates last received from the picker; its count decides whether a submit is
		/// allowed.
		/// </summary>
		ObservableCollection<ModelTanggal> dataTanggal = new ObservableCollection<ModelTanggal>();
		public PageIjin()
		{
			InitializeComponent();
			pickerKeperluan.Items.Add("Sakit");
			pickerKeperluan.Items.Add("Cuti");
			pickerKeperluan.Items.Add("Training/ Meeting");
			pickerKeperluan.Items.Add("Ijin Tidak Masuk");
			pickerKeperluan.Items.Add("Ijin Keluar");
			selectedDate = new List<ModelTanggal>();
			selectDate.GestureRecognizers.Add(new TapGestureRecognizer()
			{
				Command = new Command(() =>
				{
					getDate();
				})
			});
		}

		/// <summary>
		/// async void, so callers cannot await it. TglVariable is cleared only when it still holds
		/// at least one date.
		/// </summary>
		private async void clearDataTgl()
		{
			List<ModelTanggal> getAllList = await TglVariable.getAllDate();
			var count = getAllList.Count();
			if(count > 0)
			{
				TglVariable.ClearTgl();
			}
		}


		private async void izinClicked(object sender, EventArgs e)
		{
			int countTgl = dataTanggal.Count();
			string allSelectedDate = "";
			string dataPicker = "";
			string keterangan = "";
			var x = pickerKeperluan.SelectedIndex;
			if (x >= 0 && !string.IsNullOrEmpty(editorKeterangan.Text) && countTgl > 0)
			{
				dataPicker = pickerKeperluan.Items[pickerKeperluan.SelectedIndex];
				keterangan = editorKeterangan.Text;

				// Each date becomes year, two-digit month and two-digit day, followed by a comma.
				// Month 3 becomes "03" and day "7" becomes "07", so the finished string always
				// ends with a comma.
				for (int a = 0; a < countTgl; a++)
				{
					string army = dataTanggal[a].tanggal;
					string bulan = dataTanggal[a].bulan.ToString();
					if(army.Length <= 1)
					{
						army = "0" + army;
					}
					if (bulan.Length <= 1)
					{
						bulan =  "0" + bulan;
					}
					
					allSelectedDate = allSelectedDate + dataTanggal[a].tahun.ToString() + bulan + army  + ",";
				}

				bool confirmDel = await UserDialogs.Instance.ConfirmAsync("Apakah Anda Yakin Akan Ijin?", "Notification", "Yes", "No");
				if (confirmDel)
				{
					string kodestaff = App.staffLogin.KodeStaff;
					using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
					{
						try
						{
							string getData = await ijin("KARYAWANIZININSERT", kodestaff, allSelectedDate, dataPicker, keterangan);
							// ijin returns the literal "failed" when the HTTP status is not a
							// success.
							if (getData != "failed")
							{
								JObject jsonResult = JObject.Parse(getData);
								// If the reply has no "pesan" key, the indexer gives null and
								// ToString throws. The catch below then shows the time-out
								// warning.
								if (jsonResult["pesan"].ToString() == "Query Success")
								{
									await DisplayAlert("Success", "Trimakasih Ijin Anda Berhasil", "OKE");
									clearDataTgl();
									await Navigation.PopAsync();
								}
								else
								{
									await DisplayAlert("Failed", "Cek Your Connectivity", "OKE");
								}
							}
							else
							{
								await DisplayAlert("Code Error", "Kode Pengiriman Error", "OKE");
							}
						}
						catch (Exception)
						{
							await DisplayAlert("Warning", "Time Out, Ulangi Lagi", "CANCEL");
						}
					}
				}

			}
			else
			{
				await DisplayAlert("Konfirmasi", "Data Masih Ada Yang Kosong", "OKE");
			}
		}
		protected override void OnAppearing()
		{
			base.OnAppearing();

			// Subscribing here and unsubscribing in OnDisappearing keeps a single handler alive
			// while the page is visible.
			MessagingCenter.Subscribe<CustomDatePicker, List<ModelTanggal>>(this, "allDate", (sender, values) =>
			{
				if (values.Count > 0)
				{
					try
					{
						// Any exception from this assignment is ignored, so the date list still
						// updates.
						App.pageutama.loadMenuAktif = 1000;
					}
					catch { }
					customPicker.IsVisible = false;
					stackOutliner.Opacity = 1;
					dataTanggal.Clear();
					selectedDate.Clear();
					lstView.ItemsSource = selectedDate;
					lstView.IsVisible = true;
					lstView.ItemsSource = values;
					noData.IsVisible = false;
					// New ModelTanggal objects are made, so dataTanggal holds no references to the
					// objects in the message list.
					for( var x = 0; x < values.Count; x++)
					{
						ModelTanggal modelT = new ModelTanggal 
						{
							tanggal = values[x].tanggal,
							bulan = values[x].bulan,
							tahun = values[x].tahun
						};
						dataTanggal.Add(modelT);
					}
				} else
				{
					stackOutliner.Opacity = 1;
					selectedDate.Clear();
					lstView.ItemsSource = selectedDate;
					lstView.IsVisible = false;
					lstView.ItemsSource = values;
					noData.IsVisible = true;
				}
			});
		}

		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			MessagingCenter.Unsubscribe<CustomDatePicker, List<ModelTanggal>>(this, "allDate");
		}

		/// <summary>
		/// Shows the picker overlay and dims the form. Both are undone when the "allDate" message
		/// arrives.
		/// </summary>
		private void getDate()
		{
			customPicker.IsVisible = true;
			stackOutliner.Opacity = 0.4;
		}


		string MainWebServiceUrl;
		string LoginWebServiceUrl;
		/// <summary>
		/// Builds the URL from the two VariableHelper parts and posts the fields as a form. It
		/// returns the response body on a 2xx status and "failed" otherwise.
		/// </summary>
		private async Task<string> ijin(string kode, string kodestaff, string tanggal, string keperluan, string keterangan)
		{
			MainWebServiceUrl = VariableHelper.ipTorlevex;
			LoginWebServiceUrl = MainWebServiceUrl + VariableHelper.urlTorlevex;
			var values = new Dictionary<string, string>
			{
				{ "token", "YOUR_API_TOKEN" },
				{ "kode", kode},
				{ "params[0]",kodestaff},
				{ "params[1]",tanggal},
				{ "params[2]",keperluan},
				{ "params[3]",keterangan}    

			};
			var content = new FormUrlEncodedContent(values);
			content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
			HttpClient client = new HttpClient();
			var response = await client.PostAsync(LoginWebServiceUrl, content);
			if (response.IsSuccessStatusCode)
			{
				var responseString = await response.Content.ReadAsStringAsync();
				var getresponse2 = await response.Content.ReadAsStringAsync();
				return getresponse2;
			}
			else
			{
				return "failed";
			}
		}

	}
}
