/*
 * Shows the logged-in staff member's chat list and a staff picker for starting new chats. LoadChat
 * fetches the chat list from the web service into two lists, and the search box filters only the
 * staff picker. Choosing a chat or a staff member builds a MasterChat and sends a PageChatting
 * through MessagingCenter under "LoadPage". The staff list is cached in
 * StaticItems.Items_StaffAktif and copied into ListMasterDataStaff, which filterData reads from
 * and never changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TalsaVex.Service.Respons;
using MelsaFen;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.Chatting
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PageListChatStaff : ContentPage
	{
		/// <summary>
		/// Chat rows bound to listViewChat; ListMasterData holds the same rows as an unfiltered
		/// copy.
		/// </summary>
		List<MasterChat> listData;
		List<MasterChat> ListMasterData;
		/// <summary>
		/// Staff rows currently shown in listViewStaff, rebuilt from ListMasterDataStaff on every
		/// filter.
		/// </summary>
		List<ModelUmum> listDataStaff;
		List<ModelUmum> ListMasterDataStaff;
		public bool isFromTabbedPage { get; set; }
		public PageListChatStaff()
		{
			NavigationPage.SetHasNavigationBar(this, false);
			InitializeComponent();
			Title = "List Chat";
			listData = new List<MasterChat>();
			ListMasterData = new List<MasterChat>();
			listDataStaff = new List<ModelUmum>();
			ListMasterDataStaff = new List<ModelUmum>();
			// The image stream is decoded from the inline base64 text each time the factory is
			// invoked.
			btnAddChat.Source = ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAGAAAABgAQAAAADK40qVAAAAAnRSTlMAAHaTzTgAAAAfSURBVHgBY4CCUcD/gWTOKIf/Pxh8oCGHfIeOckYBAGhwZ5mgOBB5AAAAAElFTkSuQmCC")));
			listViewChat.ItemSelected += this.ListViewChat_ItemSelected;
			listViewStaff.ItemSelected += this.ListViewStaff_ItemSelected;
			searchData.TextChanged += SearchData_TextChanged;
		}

		void SearchData_TextChanged(object sender, TextChangedEventArgs e)
		{
			try
			{
				string kunci = searchData.Text;
				if (!StaticItems.CekNotEmpty(kunci))
				{
					kunci = "%";
				}
				// An empty box becomes "%", which shows every staff member; otherwise filtering
				// waits for three characters, so "ab" leaves the list as it was and "abc" filters
				// it.
				if (kunci.Length >= 3 || kunci.Equals("%"))
				{
					filterData(kunci);
				}
			}
			catch { }
		}
		void ListViewStaff_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			layoutDataStaff.IsVisible = false;
			if (e.SelectedItem != null)
			{
				try
				{
					ModelUmum x = (ModelUmum)e.SelectedItem;
					// Maps a staff row into a new chat header: LinkDetail becomes the chat Kode
					// and the row's Kode becomes KodePelanggan.
					MasterChat dataMaster = new MasterChat()
					{
						Kode = x.LinkDetail,
						KodePelanggan = x.Kode,
						NamaCust = x.Keterangan,
						KodeStaff = App.StaffLogin?.KodeStaff,
						NamaStaff = App.StaffLogin?.NamaLengkap
					};
					MessagingCenter.Send<ContentPage>(new PageChatting(dataMaster, true), "LoadPage");
				}
				catch { }
				((ListView)sender).SelectedItem = null;
			}
		}
		void ListViewChat_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			if (e.SelectedItem != null)
			{
				try
				{
					MasterChat x = (MasterChat)e.SelectedItem;
					Global.ShowLog("MasterChat : " + x.Chatting);

					MessagingCenter.Send<ContentPage>(new PageChatting(x, true), "LoadPage");
				}
				catch { }
				((ListView)sender).SelectedItem = null;
			}
		}
		protected override void OnAppearing()
		{
			base.OnAppearing();
			// Registers this page as the active staff chat list and drops the other chat page
			// references. When isFromTabbedPage is set, the list is not loaded here.
			App.chatListPage = null;
			App.chatPage = null;
			App.chatListStaffPage = this;
			if (!isFromTabbedPage)
				LoadChat();
		}
		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			App.chatListStaffPage = null;
		}
		/// <summary>
		/// Returns true only when it closed the staff overlay, which tells the caller the back
		/// action was used up.
		/// </summary>
		public bool sendBack()
		{
			bool tutup = false;
			try
			{
				if (layoutDataStaff.IsVisible)
				{
					layoutDataStaff.IsVisible = false;
					tutup = true;
				}
			}
			catch { }
			return tutup;
		}
		/// <summary>
		/// Returns true on failure: an exception or a reply message other than "success" (compared
		/// case-insensitively).
		/// </summary>
		public async Task<bool> LoadChatData()
		{
			bool adaErrorLoad = false;
			try
			{
				Dictionary<string, string> para = new Dictionary<string, string>
				{
					{"params[0]",App.StaffLogin.KodeStaff},
				};
				MasterChat x = await WebService.PostApiLoad<MasterChat>("LOADLISTCHATSTAFF", para, false);
				listData.Clear();
				ListMasterData.Clear();
				if (WebService.pesan.ToLower().Equals("success"))
				{
					Global.ShowLog("Chat : " + x.result.Count.ToString());
					if (x.result.Count > 0)
					{
						int urut = 0;
						foreach (MasterChat xx in x.result)
						{
							listData.Add(xx);
							ListMasterData.Add(xx);
							urut++;
						}
					}
					messageChat.IsVisible = listData.Count <= 0;
					// Resetting to null makes the ListView re-read the same List instance, which
					// raises no change events itself.
					listViewChat.ItemsSource = null;
					listViewChat.ItemsSource = listData;

					// A pending chat code opens that chat once and is then cleared. If no row
					// matches, masterChat is null and the empty catch skips opening it.
					if (StaticItems.CekNotEmpty(StaticItems.kodeMasterChatStaff))
					{
						MasterChat masterChat = listData.Where(arg => arg.Kode == StaticItems.kodeMasterChatStaff).FirstOrDefault();
						StaticItems.kodeMasterChatStaff = "";
						try
						{
							if (StaticItems.CekNotEmpty(masterChat.Kode))
							{
								MessagingCenter.Send<ContentPage>(new PageChatting(masterChat, true), "LoadPage");
							}
						}
						catch { }
					}
				}
				else
					adaErrorLoad = true;
			}
			catch
			{
				adaErrorLoad = true;
			}
			return adaErrorLoad;
		}
		public async void LoadChat()
		{
			bool loadDataFailed = false;
			// The loading dialog is disposed before the retry prompt appears. Choosing "Yes"
			// repeats the whole load with a new dialog.
			using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
			{
				bool failed = await LoadChatData();
				loadDataFailed = failed;
			}
			if (loadDataFailed)
			{
				bool confirm = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
				if (confirm)
				{
					listData.Clear();
					LoadChat();
				}
			}
		}
		public async Task<List<ModelUmum>> LoadStaffData(bool isUpdate = false)
		{
			List<ModelUmum> list = new List<ModelUmum>();
			try
			{
				// The web service is called only when the shared cache is empty or isUpdate is
				// true. Otherwise the cached rows are copied. Any exception yields an empty list.
				if (StaticItems.Items_StaffAktif.Count <= 0 || isUpdate)
				{
					StaticItems.Items_StaffAktif.Clear();
					Dictionary<string, string> para = new Dictionary<string, string>
					{
						{"params[0]",App.StaffLogin.KodeStaff},
					};
					ModelUmum x = await WebService.PostApiLoad<ModelUmum>("GETAKTIFSTAFF", para, false);
					if (WebService.pesan.ToLower().Equals("success"))
					{
						if (x.result.Count > 0)
						{
							foreach (ModelUmum xx in x.result)
							{
								// The logged-in staff member is left out of both the cache and the
								// result.
								if (!xx.Kode.Equals(App.StaffLogin?.KodeStaff))
								{
									StaticItems.SetDataStaffChat(xx);
									list.Add(xx);
								}
							}
						}
					}
				}
				else
				{
					foreach (ModelUmum xx in StaticItems.Items_StaffAktif)
					{
						list.Add(xx);
					}
				}
			}
			catch { }
			return list;
		}
		async void actionBtnAddChatClick(object sender, EventArgs e)
		{
			layoutDataStaff.IsVisible = true;
			bool refreshData = false;
			using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
			{
				try
				{
					// An empty result counts as a failed load. The loop fetches again while the
					// user answers "Yes" and stops on "No", leaving the list empty.
					if (ListMasterDataStaff.Count <= 0)
					{
						bool adaError = false;
						do
						{
							try
							{
								List<ModelUmum> rslt = await LoadStaffData();
								ListMasterDataStaff.Clear();
								listDataStaff.Clear();
								if (rslt.Count > 0)
								{
									foreach (ModelUmum xx in rslt)
									{
										ListMasterDataStaff.Add(xx);
										listDataStaff.Add(xx);
									}
									adaError = false;
								}
								else
								{
									bool confirm = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
									adaError = confirm;
								}
							}
							catch
							{
								adaError = true;
							}
						}
						while (adaError);
					}
					else
					{
						refreshData = true;
						listDataStaff.Clear();
						foreach (ModelUmum xx in ListMasterDataStaff)
						{
							// listDataStaff is cleared first, so whatever filterData last left in
							// it is replaced by the full list.
							listDataStaff.Add(xx);
						}
					}
					listViewStaff.ItemsSource = listDataStaff;
				}
				catch { }
			}

			if (refreshData)
			{

				using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading...", null, "Cancel", false))
				{
					List<ModelUmum> rslt = await LoadStaffData();
				}
			}
		}
		void ActionSearch_Tapped(object sender, EventArgs e)
		{
			try
			{
				string kunci = searchData.Text;
				if (!StaticItems.CekNotEmpty(kunci))
				{
					kunci = "%";
				}
				filterData(kunci);
			}
			catch { }
		}
		private void filterData(string searchWord)
		{
			try
			{
				listDataStaff.Clear();
				foreach (ModelUmum m in ListMasterDataStaff)
				{
					if (searchWord.Equals("%"))
					{
						listDataStaff.Add(m);
					}
					else
					{
						// Matching is case-insensitive on Keterangan or Data, so "ani" matches a
						// Keterangan of "Daniel".
						if (m.Keterangan.ToLower().Contains(searchWord.ToLower()) || m.Data.ToLower().Contains(searchWord.ToLower()))
						{
							listDataStaff.Add(m);
						}
					}
				}
				listViewStaff.ItemsSource = null;
				listViewStaff.ItemsSource = listDataStaff;
			}
			catch { }
		}
	}
}
