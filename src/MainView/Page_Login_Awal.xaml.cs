using Acr.UserDialogs;
using TalsaVex.MainHome;
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using TalsaVex.Utils;
using Rg.Plugins.Popup.Services;
using SuaveControls.MaterialForms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.MainView
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Page_Login_Awal : ContentPage
	{
		List<String> Items_deviceID = new List<string>();

		public Page_Login_Awal ()
		{
			InitializeComponent();
			Global.ShowLog("Masuk : Page_Login_Awal");
			NavigationPage.SetHasNavigationBar(this, false);
			versiApps.Text = "V" + Global.getVersiApps();
			Items_deviceID = new List<string>();
			LoadData();
		}
        protected override void OnAppearing()
        {
            base.OnAppearing();
			// The flag is cleared first, so the pending-activity check runs once per logout and
			// not on every later appearance.
			if (StaticItems.isFromLogout)
			{
				StaticItems.isFromLogout = false;
				ClearPandingActivity();
			}
        }
        public async void ClearPandingActivity() {
			using (UserDialogs.Instance.Loading("Checking Panding Activity"))
			{
				try
				{
					if (!await SQLiteDB.cekPandingActivity())
					{
						if (await DisplayAlert("Confirm", "Ada Error Syncron Activity, Apakah anda ingin Syncron Ulang?", "Ya", "Tidak"))
						{
							// Choosing "Ya" starts the whole check again, so the user is asked
							// again after each failed round.
							ClearPandingActivity();
						}
					}
				} catch (Exception ex)
				{
					// An exception is logged and the check ends without asking the user.
					Global.ShowLog(ex.ToString());
				}
			}
        }
		private async void LoadData()
		{
			using (UserDialogs.Instance.Loading("Loading..."))
			{
				try
				{
					Items_deviceID = StaticItems.CekListDeviceID();

					// Module access is fetched only when the cached list is empty.
					if (StaticItems.Items_ModulAkses.Count <= 0)
					{
						await MasterData.GetModulAkses();
					}
				}
				catch (Exception e)
				{
				}

			}
		}

		private async void buttonUnLockDevice_Clicked(object sender, EventArgs e)
		{
			if (await DisplayAlert("Confirm", "Apakah kamu yakin ingin unlock User pada Device ini?", "Ya", "Tidak"))
			{
				string devId = Global.DeviceID;

				using (UserDialogs.Instance.Loading("Loading..."))
				{
					try
					{
						Dictionary<string, string> Parameter = new Dictionary<string, string>();
						Parameter.Add("params[0]", devId);

						var result = await WebService.PostApiLoad<ModelUmum>("UNLOCKKSMUSER", Parameter, false);
						Global.ShowLog("Pesan: " + WebService.pesan);

						if (WebService.pesan.ToLower().Equals("success"))
						{
							if (result.result.Count > 0)
							{
								// The loop breaks after the first item, so only one message is
								// shown.
								foreach (ModelUmum x in result.result)
								{
									await DisplayAlert("Info", x.Data, "OK");

									break;
								}
							}
							else
							{
								await DisplayAlert("Info", "Username and password not valid", "OK");
							}
						}
						else
						{
							await DisplayAlert("Info", "Please try again.", "OK");
						}
					}
					catch (Exception)
					{
						await DisplayAlert("Info", "Please try again.", "OK");
					}
				}
			}
		}
		async void buttonLogin_Clicked(object sender, EventArgs e)
		{
			var UserName = entryUserEmail.Text;
			var Password = entryUserPassword.Text;

			// Both fields must hold non-whitespace text before any request is sent.
			if (!string.IsNullOrWhiteSpace(UserName) && (!string.IsNullOrWhiteSpace(Password)))
			{
				using (UserDialogs.Instance.Loading("Loading..."))
				{
					try
					{
						Dictionary<string, string> Parameter = new Dictionary<string, string>();
						Parameter.Add("params[0]", UserName);
						Parameter.Add("params[1]", Password);

						var result = await WebService.PostApiLoad<Sales>("ACTIVITYLOGIN", Parameter, false);
						Sales ResultMain = result;
						Global.ShowLog("Pesan: " + WebService.pesan);

						if (WebService.pesan.ToLower().Equals("success"))
						{
							if (ResultMain.result.Count > 0)
							{
								bool cek = false;
								string Keterangan = "";

								// Only the first returned record is used; any further rows are
								// ignored.
								var Login = ResultMain.result[0];

								if (Login.Aktif != 1)
								{
									Keterangan = "Not Active User, please call admin";
								}
								else
								{
									// A logged-in account passes only when its stored DeviceID
									// matches this device, compared case-insensitively; a
									// logged-in account with no stored DeviceID is rejected. An
									// account that is not logged in passes regardless of device.
									if (Login.LogedIn > 0)
									{
										if (string.IsNullOrWhiteSpace(Login.DeviceID))
										{
											Keterangan = "User Telah Login pada Device " + Login.DeviceOS + "_" + Login.DeviceName;
										}
										else
										{
											if (Login.DeviceID.ToUpper().Equals(Global.DeviceID.ToUpper()))
											{
												cek = true;
											}
											else
											{
												Keterangan = "User Telah Login pada Device " + Login.DeviceOS + "_" + Login.DeviceName;
											}
										}
									}
									else
									{
										cek = true;
									}
								}

								if (cek)
								{
									// The staff record is saved and App.staffLogin set before the
									// push registration and session upload below run.
									await simpanStaff(ResultMain.result[0]);

									// Push registration has its own catch, so a failure here is
									// only logged and sign-in continues.
									try
									{
										var cekFirebase = await WebService.regFirebaseToken();

										Global.ShowLog("Result2: " + cekFirebase.pesan);
									}
									catch (Exception ex)
									{
										Global.ShowLog(ex.ToString());
									}

									try
									{
										bool StatusUpload = false;
										string KodeData = "";

										await SQLiteDB.cekPandingActivity();

										try
										{
											var Data = SQLiteDB.LoginApps(true);

											KodeData = Data.Kode;

											Dictionary<string, string> Parameter1 = new Dictionary<string, string>();
											Parameter1.Add("params[0]", Data.KodeStaff);
											Parameter1.Add("params[1]", Data.Operator);
											Parameter1.Add("params[2]", Data.Kode);
											Parameter1.Add("params[3]", Data.TglOpen);
											Parameter1.Add("params[4]", Data.TglClose);
											Parameter1.Add("params[5]", Data.TglEntry);
											Parameter1.Add("params[6]", Data.VersiAPPS);
											Parameter1.Add("params[7]", Data.StatusData + "");


											var result1 = await WebService.PostApiLoad<ResponseMain>("ACTIVITYCUSTRECORD2", Parameter1, false);
											ResponseMain rs = result1;
											// The upload counts only when the service reports
											// "success" and the response status is "true", both
											// compared case-insensitively.
											if (WebService.pesan.ToLower().Equals("success") && rs.status.ToLower().Equals("true"))
											{
												StatusUpload = true;
											}
										}
										catch
										{
										}

										try
										{
											// The record is marked synced only after a confirmed
											// upload; otherwise it stays pending for a later
											// cekPandingActivity pass.
											if (StatusUpload)
											{
												SQLiteDB.SetSyncroned(KodeData);
											}
										}
										catch
										{
										}

										KodeData = null;
									}
									catch
									{
									}


									// The home page opens even if push registration or the session
									// upload failed, because each step is wrapped in its own try.
									Application.Current.MainPage = new NavigationPage(new PageUtama());
								}
								else
								{
									await DisplayAlert("Info", Keterangan, "OK");
								}
							}
							else
							{
								await DisplayAlert("Info", "Username and password not valid", "OK");
							}
						}
						else
						{
							await DisplayAlert("Info", "Please try again.", "OK");
						}
					}
					catch (Exception ex)
					{
						Global.ShowLog("Pesan err: " + ex.Message);
					}
				}
			}
			else
			{
				await DisplayAlert("Info", "Username or password empty", "OK");
			}
		}

		private async Task simpanStaff(Sales sales)
		{
			try
			{
				var staff = (MasterStaff)SQLiteDB.CopyObjectValue(sales, new MasterStaff());

				// The query is built with UserName as its key column for the MasterStaff table.
				string sql = SQLiteDB.createQueryLite(staff, new string[] { "UserName" }, 1, "MasterStaff");
				var rst = SQLiteDB.Execute(sql);

				// The in-memory login is set even if Execute returned no rows, but not if an
				// exception was thrown earlier.
				MelsaFen.App.staffLogin = staff;

				Global.ShowLog("Sukses Simpan(" + rst + ") : " + sql);
			}
			catch (Exception ex)
			{
				Global.ShowLog("Gagal Simpan : " + ex.Message);
				throw;
			}
		}
	}
}
