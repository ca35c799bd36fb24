/*
 * Builds the side menu of a Xamarin.Forms master page from the logged-in staff member's role, and
 * fills the header with the user's full name, role name and app version. The page constructor
 * always asks its private view model to load the menu from `MasterData.GetMenuData`, and that load
 * runs asynchronously. The view model also has a hard-coded role-to-menu table and a fixed
 * six-item list. The data load and the role table both finish by setting
 * `StaticItems.selesaiLoadMenu` and sending "ReloadFirstPage" through MessagingCenter, so other
 * code knows the menu is ready.
 */
using TalsaVex.PageUmum;
using TalsaVex.Service.Respons;
using TalsaVex.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.MainHome
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageUtamaMaster : ContentPage
    {
        /// <summary>
        /// Public handle on the XAML `MenuItemsListView`, assigned in the constructor, so code
        /// outside the page can reach the menu list.
        /// </summary>
        public ListView ListView;

        public PageUtamaMaster()
        {
            InitializeComponent();

            Global.ShowLog("Jabatan : "+MelsaFen.App.staffLogin?.Jabatan);
            // Passing true means the view model's constructor only starts the database load and
            // returns. Items are added to the bound ObservableCollection later, and the list shows
            // them as they arrive.
            BindingContext = new PageUtamaMasterViewModel(MelsaFen.App.staffLogin?.Jabatan, true);
            ListView = MenuItemsListView;

            namaUser.Text = MelsaFen.App.staffLogin.NamaLengkap;
            namaJabatan.Text = MelsaFen.App.staffLogin.NamaJabatan;

            versiApps.Text = "V" + Global.getVersiApps();
        }

        void actionEditProfileClick(object sender, EventArgs e)
        {
            // Publishes a new profile page under "LoadPage", so whichever subscriber handles that
            // message does the navigation.
            MessagingCenter.Send<ContentPage>(new PageProfileStaff(), "LoadPage");
        }

        class PageUtamaMasterViewModel : INotifyPropertyChanged
        {
            public ObservableCollection<PageUtamaMasterMenuItem> MenuItems { get; set; }

            /// <summary>
            /// Fixed menu of six items whose Ids are not in display order (Report, Id 5, comes
            /// second). This constructor sets the ready flag but sends no "ReloadFirstPage".
            /// </summary>
            public PageUtamaMasterViewModel()
            {
                MenuItems = new ObservableCollection<PageUtamaMasterMenuItem>(new[]
                {
                    new PageUtamaMasterMenuItem { Id = 1, Title = "Dashboard" , Icon="icon_dashboard"},
                    new PageUtamaMasterMenuItem { Id = 5, Title = "Report" , Icon="icon_report"},
                    new PageUtamaMasterMenuItem { Id = 2, Title = "Add Cust" , Icon="icon_add"},
                    new PageUtamaMasterMenuItem { Id = 3, Title = "FollowUP" , Icon="icon_followup"},
                    new PageUtamaMasterMenuItem { Id = 4, Title = "Penagihan" , Icon="icon_penagihan"},
                    new PageUtamaMasterMenuItem { Id = 0, Title = "Logout" , Icon="icon_signout"}
                });

                StaticItems.selesaiLoadMenu = true;
            }

            /// <summary>
            /// `async void` because a constructor cannot await it, so the caller never sees when it
            /// finishes or whether GetMenuData throws. The loading dialog closes when the using
            /// block is disposed.
            /// </summary>
            public async void LoadMenuFromDB(String jabatan)
            {
                using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading..."))
                {
                    Global.ShowLog("Jabatan Load : "+jabatan);

                    PageUtamaMasterMenuItem logout = new PageUtamaMasterMenuItem { Id = 0, Title = "Logout", Icon = "icon_signout" };

                    List<ModulAkses> menuMenu = await MasterData.GetMenuData(jabatan);
                    foreach (ModulAkses item in menuMenu)
                    {
                        // Any `Kode` that fails conversion keeps Id 1. For example, a non-numeric
                        // code ends up with the same Id as Dashboard.
                        int idInt = 1;

                        try
                        {
                            idInt = Convert.ToInt32(item.Kode);
                        }
                        catch { }
                        MenuItems.Add(new PageUtamaMasterMenuItem
                        {
                            Id = idInt,
                            Title = item.Keterangan,
                            Icon = item.Icon
                        });
                    }
                    // Logout is always appended after every item from the database, so it stays
                    // last.
                    MenuItems.Add(logout);

                    Global.ShowLog("Jabatan Load : Selesai");
                    // The flag is set before the message is sent, so a "ReloadFirstPage"
                    // subscriber that checks it sees true.
                    StaticItems.selesaiLoadMenu = true;
                    MessagingCenter.Send("LoadData", "ReloadFirstPage");
                    Global.ShowLog("Jabatan Load : Selesai 2");
                };
            }

            /// <summary>
            /// With `fromDB` set, the role table below is skipped entirely and the menu comes from
            /// the data source.
            /// </summary>
            public PageUtamaMasterViewModel(String jabatan, bool fromDB = false)
            {
                MenuItems = new ObservableCollection<PageUtamaMasterMenuItem>();

                if (fromDB)
                {
                    LoadMenuFromDB(jabatan);
                    return;
                }

                PageUtamaMasterMenuItem logout = new PageUtamaMasterMenuItem { Id = 0, Title = "Logout", Icon = "icon_signout" };
                PageUtamaMasterMenuItem dashboard = new PageUtamaMasterMenuItem { Id = 1, Title = "Dashboard" , Icon="icon_dashboard"};
                PageUtamaMasterMenuItem report = new PageUtamaMasterMenuItem { Id = 5, Title = "Report" , Icon="icon_report"};
                PageUtamaMasterMenuItem addcust = new PageUtamaMasterMenuItem { Id = 2, Title = "Add Cust" , Icon="icon_add"};
                PageUtamaMasterMenuItem followup = new PageUtamaMasterMenuItem { Id = 3, Title = "FollowUP" , Icon="icon_followup"};
                PageUtamaMasterMenuItem penagihan = new PageUtamaMasterMenuItem { Id = 4, Title = "Penagihan" , Icon="icon_penagihan"};
                PageUtamaMasterMenuItem booking = new PageUtamaMasterMenuItem { Id = 6, Title = "Booking" , Icon="icon_report"};
                PageUtamaMasterMenuItem reminder = new PageUtamaMasterMenuItem { Id = 7, Title = "Reminder" , Icon="icon_report"};

                // Matching is case-insensitive. An empty role adds no role items, so the menu is
                // only Booking, Reminder and Logout. For example, "Sales" becomes "sales" and adds
                // four items, giving seven with the shared tail. An unrecognised role such as
                // "manager" falls to the final else and gets Report.
                if (!jabatan.ToLower().Equals(""))
                {
                    if (jabatan.ToLower().Equals("sales"))
                    {
                        MenuItems.Add(dashboard);
                        MenuItems.Add(addcust);
                        MenuItems.Add(followup);
                        MenuItems.Add(penagihan);
                    }
                    else if (jabatan.ToLower().Equals("administrator"))
                    {
                        MenuItems.Add(dashboard);
                        MenuItems.Add(report);
                        MenuItems.Add(addcust);
                        MenuItems.Add(followup);
                        MenuItems.Add(penagihan);
                    }
                    else if (jabatan.ToLower().Equals("admin"))
                    {
                        MenuItems.Add(dashboard);
                    }
                    else if(jabatan.ToLower().Equals("supervisor"))
                    {
                        MenuItems.Add(report);
                    }
                    else
                    {
                        MenuItems.Add(report);
                    }
                }

                // Every role, including an empty one, ends with Booking, Reminder and Logout in
                // that order.
                MenuItems.Add(booking);
                MenuItems.Add(reminder);
                MenuItems.Add(logout);
                StaticItems.selesaiLoadMenu = true;
                MessagingCenter.Send("LoadData", "ReloadFirstPage");
            }

            public event PropertyChangedEventHandler PropertyChanged;
            /// <summary>
            /// Raises PropertyChanged with the calling member's name, and does nothing when there
            /// are no subscribers.
            /// </summary>
            void OnPropertyChanged([CallerMemberName] string propertyName = "")
            {
                if (PropertyChanged == null)
                    return;

                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
