/*
 * Builds one rounded, shadowed dashboard tile with an icon, a title and a red count badge, and
 * acts on taps according to the title text. The title is the key throughout. For "SBE" the
 * constructor starts the one-time load of the report list into DataMaster. For "ULANGTAHUN" it
 * posts a "ShowMenu" message. On a tap, frameClicked switches on the label text to pick which page
 * or "LoadPage" message to send. LoadMasterReport writes the report rows into DataMaster and a tap
 * reads them back from there, so a tap made before that load ends finds fewer entries or none.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Threading.Tasks;
using TalsaVex.Service.Respons;
using TalsaVex.Utils;
using Xamarin.Forms;

namespace TalsaVex.MainView
{
    /// <summary>
    /// The view tree is stackCapsul holding frameOutliner. Inside the frame, absCapsul holds
    /// stackInner (image above title) and the badge label. All of it is built once in the
    /// constructor from the three arguments.
    /// </summary>
    public class CustomIsi : ContentView
    {
        public Frame frameOutliner;
        public Label labelChild, labelBadge;
        public Image imageChild;
        public StackLayout stackCapsul, stackInner;
        public AbsoluteLayout absCapsul;
        /// <summary>
        /// These three properties only hold the constructor arguments for use while the layout is
        /// built.
        /// </summary>
        private string ImageSource { get; set; }
        private string TitleMenu { get; set; }
        private int ValBadge { get; set; }

        /// <summary>
        /// Each tile has its own list here. The shared list that taps read is the one kept in
        /// DataMaster.
        /// </summary>
        List<MasterReport> listMasterReport = new List<MasterReport>();

        public CustomIsi(string imageSource, string titleMenu, int valBadge)
        {
            ImageSource = imageSource;
            TitleMenu = titleMenu;
            ValBadge = valBadge;

             // The badge text is the count joined to an empty string, so a count of 5 shows "5".
             labelBadge = new Label()
            {
                Text = "" + ValBadge,
                BackgroundColor = Color.Red,
                TextColor = Color.White,
                FontSize = 18,
                Padding = new Thickness(5, 0, 5, 0)
            };

            // Only a count of exactly zero hides the badge. Any other value, including a negative
            // one, stays visible.
            if (valBadge == 0)
            {
                labelBadge.IsVisible = false;
            }

            imageChild = new Image()
            {
                HeightRequest = 50,
                WidthRequest = 50,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Source = ImageSource
            };

            labelChild = new Label()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.End,
                Text = TitleMenu,
                FontSize = 12,
                TextColor = Color.Black
            };

            stackInner = new StackLayout()
            {
                Padding = new Thickness(0, 20, 0, 20),
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = {
                    imageChild,
                    labelChild
                }
            };

            // The stack is centred by its proportional position (.5, .5) at its natural size. The
            // badge is added without bounds, so it takes the default origin position. Because it
            // is added after the stack, it sits over the tile's top-left corner.
            absCapsul = new AbsoluteLayout()
            {
                Padding = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    {stackInner, new Rectangle(.5, .5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize),
                        AbsoluteLayoutFlags.PositionProportional },
                    labelBadge
                }
            };

            // The margin of 5 is what leaves a gap between neighbouring tiles when they are placed
            // in the grid.
            frameOutliner = new Frame()
            {
                BorderColor = Color.FromHex("#F8FBFF"),
                HasShadow = true,
                CornerRadius = 20,
                Padding = 0,
                Margin = 5,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = absCapsul

            };




            // The recognizer sits on the frame, so the whole card is tappable. frameClicked is
            // async void, so the command returns at once while the animation and loading go on.
            frameOutliner.GestureRecognizers.Add(new TapGestureRecognizer()
            {

                Command = new Command(() =>
                {
                    frameClicked();
                })
            });

            stackCapsul = new StackLayout
            {
                Padding = 0,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = {
                frameOutliner
                }
            };


            // These settings apply to the ContentView itself, so the outer view stays transparent
            // and only the white frame shows.
            Padding = 0;
            BackgroundColor = Color.Transparent;
            VerticalOptions = LayoutOptions.FillAndExpand;

            HorizontalOptions = LayoutOptions.FillAndExpand;


            Content = stackCapsul;

            //read data
            if (titleMenu.Equals("SBE"))
            {
                // The flag is static in DataMaster. Only the first SBE tile built while it is
                // false starts a fetch; SBE tiles built in later grid rebuilds skip the fetch and
                // reuse the shared list.
                var cek = DataMaster.readLoad();

                if (!cek)
                {
                    Global.ShowLog("Belum Pernah Load");

                    // The shared list is emptied before fetching, so rows from an earlier partial
                    // load are not added twice.
                    DataMaster.ClearData();
                    LoadMasterReport();
                    // The flag is set straight after LoadMasterReport starts, not when it ends,
                    // because that method is async void and is not awaited; a failed load clears
                    // it again.
                    DataMaster.setFinish();
                }
                else
                {
                    Global.ShowLog("Sudah Pernah Load");
                }

            }

            // The message is sent every time a ULANGTAHUN tile is constructed, which means once
            // per grid rebuild that includes that tile.
            if (titleMenu.Equals("ULANGTAHUN"))
            {
                MessagingCenter.Send(this, "ShowMenu", "showMenu");
            }

        }

        /// <summary>
        /// Switches on the tile title to choose a destination. Report-based menus look up matching
        /// DataMaster rows by a trimmed, lower-cased field. Other menus send a plain "LoadPage"
        /// string key.
        /// </summary>
        async void frameClicked()
        {

            // The label text is the titleMenu passed to the constructor, so it matches the case
            // labels below only when the caller used those exact titles.
            string myCommand = labelChild.Text;


            // The tile pulses to 110% over 100 ms and back over 100 ms. Both steps are awaited, so
            // the lookup and navigation start only after about 200 ms.
            await frameOutliner.ScaleTo(1.1, 100);
            await frameOutliner.ScaleTo(1, 100);



            Global.ShowLog("data command " + myCommand);

            // getList hands back DataMaster's live list, so its contents are whatever
            // LoadMasterReport has recorded up to now.
            var getAllMaster = await DataMaster.getList();


            switch (myCommand)
            {
                case "SBE":

                    {
                        // The loop does not stop at the first match. Every row whose QueryReport
                        // trims and lower-cases to "remindersbe" (for example " ReminderSBE ")
                        // opens its own page.
                        for (int i = 0; i < getAllMaster.Count; i++)
                        {
                            if (getAllMaster[i].QueryReport.ToLower().Trim().Equals("remindersbe"))
                            {
                                List<ModelUmum> actionResult = new List<ModelUmum>();
                                
                                // The loading dialog covers only the action fetch. It is disposed
                                // before the page message is sent.
                                using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading..."))
                                {
                                    actionResult = await getSettingReport(getAllMaster[i].Kode);
                                }
                                
                                // The typed form is used here: the new page itself is the sender,
                                // so only subscribers to "LoadPage" with a ContentPage sender
                                // receive it.
                                MessagingCenter.Send<ContentPage>(new ReportData.PageReminderSBE(actionResult), "LoadPage");
                            }
                        }


                        break;
                    }
                // In the string form the sender is this tile. Keys differ from titles; for
                // example, the "HOTPRO HIGH" tile sends "hotprospect high".
                case "SUSPECT":
                    {
                        MessagingCenter.Send(this, "LoadPage", "suspect");
                        break;
                    }
                case "PROSPECT":
                    {
                        MessagingCenter.Send(this, "LoadPage", "prospect");
                        break;
                    }
                case "HOTPRO HIGH":
                    {
                        MessagingCenter.Send(this, "LoadPage", "hotprospect high");
                        break;
                    }
                case "HOTPRO MEDIUM":
                    {
                        MessagingCenter.Send(this, "LoadPage", "hotprospect medium");
                        break;
                    }
                case "HOTPRO LOW":
                    {
                        MessagingCenter.Send(this, "LoadPage", "hotprospect low");
                        break;
                    }
                case "PENAGIHAN":
                    {
                        MessagingCenter.Send(this, "LoadPage", "penagihan");

                        break;
                    }
                case "BOOKING":
                    {
                        for (int i = 0; i < getAllMaster.Count; i++)
                        {
                            // BOOKING, ULANGTAHUN and SPK REG match on the Keterangan field rather
                            // than QueryReport, and pass the whole row to the report page.
                            if (getAllMaster[i].Keterangan.ToLower().Trim().Equals("booking konfirmasi h-1"))
                            {
                                MessagingCenter.Send<ContentPage>(new ReportData.PageReportList(getAllMaster[i]), "LoadPage");

                            }
                        }

                        break;
                    }
                case "ULANGTAHUN":
                    {
                        for (int i = 0; i < getAllMaster.Count; i++)
                        {
                            if (getAllMaster[i].Keterangan.ToLower().Trim().Equals("reminder ultah"))
                            {
                                MessagingCenter.Send<ContentPage>(new ReportData.PageReportList(getAllMaster[i]), "LoadPage");

                            }
                        }

                        break;
                    }
                // "SPK REG" is the title CustomPageMenu assigns to its last menu index when the
                // server reports PELAPORAN-SPK.
                case "SPK REG":
                    {
                        for (int i = 0; i < getAllMaster.Count; i++)
                        {
                            if (getAllMaster[i].Keterangan.ToLower().Trim().Equals("report pelaporan spk"))
                            {
                                MessagingCenter.Send<ContentPage>(new ReportData.PageReportList(getAllMaster[i]), "LoadPage");

                            }
                        }

                        break;
                    }
            }

        }


        /// <summary>
        /// Fetches the action rows for one report code, for the SBE reminder page. It never returns
        /// null: any failed call, non-success reply or exception gives an empty list.
        /// </summary>
        public async Task<List<ModelUmum>> getSettingReport(string KodeReport)
        {
            //setting report Pop Up SBE
            
            List<ModelUmum> listAction = new List<ModelUmum>();
            try
            {
                // The report code goes in as the first parameter, and the fixed "1" as the second.
                Dictionary<string, string> post = new Dictionary<string, string>
                        {
                            {"params[0]", KodeReport},
                            { "params[1]", "1"},
                        };
                
                // Success is judged by the static WebService.pesan, read right after this call
                // returns, and compared case-insensitively with "success".
                ModelUmum content = await WebService.PostApiLoad<ModelUmum>("REPORTACTIONDATANEW", post, false);

                if (listAction.Count > 0)
                {
                    listAction.Clear();
                }
                if (WebService.pesan.ToLower().Equals("success"))
                {
                    // An empty result just leaves the list empty.
                    if (content.result.Count > 0)
                    {

                        foreach (var item in content.result)
                        {
                            listAction.Add(item);

                        }
                    }

                }





            }
            catch
            {


            }


            return listAction;
        }


        /// <summary>
        /// Loads the staff position's report list into DataMaster, then loads module access if it
        /// has not been loaded yet. A non-success reply or a thrown exception asks the user whether
        /// to reload.
        /// </summary>
        private async void LoadMasterReport()
        {

            // Set by either a non-success reply or an exception, and checked only after the
            // loading dialog has closed.
            bool adaErrorLoad = false;

            // The retry prompt comes after this using block, so the loading dialog is gone before
            // the alert appears.
            using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading..."))
            {
                try
                {
                    Global.ShowLog("Load Data Master");


                    // The staff position is sent upper-cased. With no logged-in staff, or no
                    // position, the null-conditional chain sends null.
                    Dictionary<string, string> post = new Dictionary<string, string>
                {
                    {"params[0]", MelsaFen.App.staffLogin?.Jabatan?.ToUpper()},
                };

                    MasterReport content = await WebService.PostApiLoad<MasterReport>("REMINDERLIST", post, false);


                    if (WebService.pesan.ToLower().Equals("success"))
                    {
                        if (content.result.Count > 0)
                        {


                            // Each row goes both into this tile's own list and into DataMaster's
                            // shared list.
                            foreach (var item in content.result)
                            {
                                listMasterReport.Add(item);
                                DataMaster.Record(item);

                            }
                        }
                        // This marks the load done again. The constructor already set the flag
                        // when the load started.
                        DataMaster.setFinish();


                    }
                    else
                    {
                        adaErrorLoad = true;

                    }  






                }
                catch
                {
                    adaErrorLoad = true;

                }
                finally
                {
                    // Runs after both success and failure. Module access is fetched only while
                    // StaticItems has none. Its errors are swallowed so they do not turn into a
                    // reload prompt.
                    try
                    {
                        if (StaticItems.Items_ModulAkses.Count <= 0)
                        {
                            await MasterData.GetModulAkses();
                        }


                    }
                    catch
                    {


                    }

                    Global.ShowLog("selesai Load Data Master");


                }



            }

            if (adaErrorLoad)
            {
                Global.ShowLog("Ada Kesalahan Load Data");
                // The flag is reset right away. If the user answers No, the next SBE tile that is
                // constructed will start a fresh fetch.
                DataMaster.setLoadFalse();
                bool answer = await Application.Current.MainPage.DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");

                if (answer)
                {

                    // Both lists are emptied before the retry. The recursive call is not awaited,
                    // and each further failure asks again, so retries go on until a load succeeds
                    // or the user picks No.
                    listMasterReport.Clear();
                    DataMaster.ClearData();
                    DataMaster.setLoadFalse();

                    LoadMasterReport();
                }
            }


        }




    }
}
