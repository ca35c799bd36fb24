/*
 * Manages the service checkboxes in layoutCheckBoxService, builds read-only detail rows, lets the
 * user pick a booking time, and loads or changes the booking's branch through WebService. All four
 * checkbox helpers cast each child to RFCheckBox and silently skip any child where that or a later
 * step throws. Three of them leave the "FOGGING ONLY" box alone. Blue text marks a service set by
 * CheckedCheckBox, which DisableCheckBox(bool) keeps and EnableCheckBox resets. The time-list
 * popup is kept in popupType so cekShowDialog can close it. GetCabang fills the branch picker,
 * whose selection sets KodeChangeCabang for the edit-branch request.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Acr.UserDialogs;

using TalsaVex.Dialog;
using TalsaVex.PageBooking;
using TalsaVex.Service;
using TalsaVex.Service.Respons;

using MelsaFen;
using EvraRex = MelsaFen.EvraRex;

using Rg.Plugins.Popup.Services;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.PageBooking
{
    public partial class PageBookingDetail : ContentPage
    {
        /// <summary>
        /// Turns off every box when checkedFO is true and back on when false. Boxes named "FOGGING
        /// ONLY" or with a parenthesis in their text are left as they are. Text goes Gray or Black,
        /// but Blue text is never changed.
        /// </summary>
        public void DisableCheckBox(bool checkedFO = false)
        {
            try
            {
                foreach (View cx in layoutCheckBoxService.Children)
                {
                    try
                    {
                        EvraRex.RFCheckBox cbx = (EvraRex.RFCheckBox)cx;

                        if (!cbx.Text.Equals("FOGGING ONLY") && !cbx.Text.Contains("(") && !cbx.Text.Contains(")"))
                        {
                            cbx.IsEnabled = !checkedFO;

                            if (cbx.TextColor != Color.Blue)
                                cbx.TextColor = checkedFO ? Color.Gray : Color.Black;
                        }
                    }
                    catch
                    { }
                }
            }
            catch { }
        }

        /// <summary>
        /// Finds the first box whose text equals the upper-cased name, then disables it, grays it
        /// and stops. A null name matches nothing.
        /// </summary>
        public void DisableCheckBox(string name = "", string replace = "")
        {
            try
            {
                foreach (View cx in layoutCheckBoxService.Children)
                {
                    try
                    {
                        EvraRex.RFCheckBox cbx = (EvraRex.RFCheckBox)cx;

                        if (!cbx.Text.Equals("FOGGING ONLY"))
                        {
                            if (cbx.Text.Equals(name?.ToUpper()))
                            {
                                cbx.IsEnabled = false;
                                cbx.TextColor = Color.Gray;

                                // Appending changes the box text, so later exact-name lookups miss
                                // this box until EnableCheckBox removes the same replace string.
                                // For example, name "sbe" with replace "(x)" gives "SBE (x)".
                                if (!replace.Equals(""))
                                {
                                    cbx.Text = cbx.Text + " " + replace;
                                }
                                break;
                            }
                        }
                    }
                    catch
                    { }
                }
            }
            catch { }
        }

        /// <summary>
        /// Unlike the other helpers, this enables every box, including "FOGGING ONLY". It also
        /// turns Blue marks back to Black.
        /// </summary>
        public void EnableCheckBox(string replace = "")
        {
            try
            {
                foreach (View cx in layoutCheckBoxService.Children)
                {
                    try
                    {
                        EvraRex.RFCheckBox cbx = (EvraRex.RFCheckBox)cx;

                        cbx.IsEnabled = true;
                        cbx.TextColor = Color.Black;

                        // Replace removes every occurrence of the given suffix from the box text.
                        if (!replace.Equals(""))
                        {
                            string text = cbx.Text;

                            text = text.Replace(replace, "");

                            cbx.Text = text;
                        }
                    }
                    catch
                    { }
                }
            }
            catch { }
        }

        public void CheckedCheckBox(string name = "")
        {
            try
            {
                foreach (View cx in layoutCheckBoxService.Children)
                {
                    try
                    {
                        // Any name containing upper-case "SBE" is shortened to just "SBE" before
                        // matching.
                        if (name.Contains("SBE"))
                            name = "SBE";

                        EvraRex.RFCheckBox cbx = (EvraRex.RFCheckBox)cx;

                        if (!cbx.Text.Equals("FOGGING ONLY"))
                        {
                            // Only the first box with a matching upper-cased text turns Blue; the
                            // loop then stops.
                            if (cbx.Text.Equals(name?.ToUpper()))
                            {
                                cbx.TextColor = Color.Blue;
                                break;
                            }

                        }
                    }
                    catch
                    { }
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns a bordered horizontal row with a gray caption and black value. The caption
        /// defaults to "Service" when title is empty, and a null data value shows as an empty
        /// label.
        /// </summary>
        public View createViewDetail(string data, string title = "")
        {
            Label lbl1 = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                Text = title.Equals("") ? "Service" : title,
                TextColor = Color.Gray
            };
            Label lbl2 = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Text = data ?? "",
                TextColor = Color.Black
            };

            Frame frame = new Frame
            {
                Margin = 5,
                Padding = 0,
                BorderColor = Color.Gray
            };

            StackLayout stack = new StackLayout
            {
                Padding = 5,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            stack.Children.Add(lbl1);
            stack.Children.Add(lbl2);

            frame.Content = stack;

            return frame;
        }

        /// <summary>
        /// Returns true only when a popup exists and is still open, closing it as a side effect.
        /// Returns false when there was nothing to close.
        /// </summary>
        public bool cekShowDialog()
        {
            bool show = false;
            try
            {
                if (popupType != null)
                {
                    if (!popupType.isClosedDialog)
                    {
                        show = true;
                        popupType.CloseDialog();
                    }
                }
            }
            catch
            { }

            return show;
        }

        public async void ShowSelectTime(int add = 60)
        {
            string action;
            action = await DisplayActionSheet("TimePicker Type", null, null, "Time Setting", "Time List");

            // Does nothing when StaticItems.CekNotEmpty rejects the result, as when the sheet is
            // dismissed without a choice.
            if (StaticItems.CekNotEmpty(action))
            {
                if (action.Equals("Time Setting"))
                    timeBookingPicker.Focus();
                else if (action.Equals("Time List"))
                {
                    List<DataPopup> lstdataOption = new List<DataPopup>();

                    string url = "";

                    Global.ShowLog("Kode Link : " + url);

                    TimeSpan time = new TimeSpan(8, 0, 0);

                    // Builds slots from 08:00 and stops once the hour reaches 17. With add 60 this
                    // gives 08:00 to 16:00 (nine slots); with add 30 it gives 08:00 to 16:30.
                    while (true)
                    {
                        string str = StaticItems.duaDigit(time.Hours) + ":" + StaticItems.duaDigit(time.Minutes);
                        lstdataOption.Add(new DataPopup(str, str, true));

                        // A value of 60 adds one hour; any other value is added as that many
                        // minutes.
                        time = time.Add(new TimeSpan(add == 60 ? 1 : 0, add == 60 ? 0 : add, 0));

                        if (time.Hours >= 17)
                            break;
                    }

                    // The popup is stored in popupType so that cekShowDialog can find and close it
                    // later.
                    popupType = new DialogSearchList(lstdataOption);
                    popupType.HasSystemPadding = true;

                    popupType.TitleView = "Time";
                    popupType.CallbackEvent += TimeDateSelected;
                    await PopupNavigation.Instance.PushAsync(popupType);
                }
            }
        }

        private void TimeDateSelected(object sender, DataPopup e)
        {
            try
            {
                isLoadTime = true;
                // The earliest allowed time is now plus two hours. For a booking dated today, a
                // picked hour before that is raised. For example, at 10:15 the limit is 12:15, so
                // "09:00" becomes 12:00.
                DateTime today = DateTime.Now.AddHours(2);

                bool isToday = DateTime.Compare(dateBooking.Date, today.Date) == 0;

                string[] time = e.Value.Split(":");
                int intHour = Convert.ToInt32(time[0]);
                int intMinute = Convert.ToInt32(time[1]);

                if (isToday)
                {
                    if (intHour < today.Hour) intHour = today.Hour;
                }

                // After the today check, the hour is clamped to the range 8 to 21.
                if (intHour < 8)
                    intHour = 8;
                else if (intHour > 21)
                    intHour = 21;

                // Minutes round down to the half hour, so "16:45" becomes 16:30 and "16:20"
                // becomes 16:00.
                if (intMinute >= 30)
                    intMinute = 30;
                else
                    intMinute = 0;

                this.timeBooking.Text = StaticItems.duaDigit(intHour) + ":" + StaticItems.duaDigit(intMinute);
            }
            catch
            {
                // If the value cannot be split or parsed, it is shown unchanged.
                this.timeBooking.Text = e.Value;
            }
        }

        /// <summary>
        /// Shows a cancellable loading dialog that closes when the using block ends. Branches are
        /// added to ItemsCabang only when the reply message is "success" in any case and the result
        /// list is non-empty. Any exception is swallowed.
        /// </summary>
        private async void GetCabang()
        {
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                try
                {
                    Cabangs Items = await WebService.PostApiLoad<Cabangs>("DATACABANG", null);

                    if (WebService.pesan.ToLower().Equals("success") && Items.result.Count > 0)
                    {
                        foreach (var data in Items.result)
                        {
                            ItemsCabang.Add(data);
                        }

                        CabangName.ItemsSource = ItemsCabang;
                        CabangName.ItemDisplayBinding = new Binding("NamaCabang");
                        CabangName.SetBinding(Picker.SelectedItemProperty, "Cabangs");
                    }
                }
                catch
                {

                }
            }
        }

        void OnSelectedPicker_change(object sender, System.EventArgs e)
        {
            var item = (Cabangs)CabangName.SelectedItem;
            // The branch's KodeKategori becomes the code that the edit-branch request sends.
            KodeChangeCabang = item.KodeKategori;
        }

        /// <summary>
        /// Runs only after the user confirms. It sends the logged-in user name, the booking code
        /// and the selected branch code as params[0] to params[2].
        /// </summary>
        async void OnButtonEditCabang_Clicked(object sender, EventArgs e)
        {
            var result = await DisplayAlert("Confirm", "Yakin Mau Ganti Cabang?", "Yes", "No");
            if (result)
            {
                using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                {
                    try
                    {
                        Dictionary<string, string> param1 = new Dictionary<string, string>();
                        param1.Add("params[0]", App.staffLogin.UserName);
                        param1.Add("params[1]", dataBooking.Kode);
                        param1.Add("params[2]", KodeChangeCabang);

                        ResponseMain information = await WebService.PostApiLoad<ResponseMain>("EDITCABANGBOOKING", param1);

                        // Success is read from the returned object's pesan rather than
                        // WebService.pesan. On success the user is told and this page is popped;
                        // on any other reply nothing happens.
                        if (information.pesan.ToLower() == "success")
                        {
                            try
                            {
                                await DisplayAlert("Info", "Success", "Ok");

                                await Navigation.PopAsync();
                            }
                            catch
                            {

                            }
                        }
                    }
                    catch
                    {
                        
                    }
                }
            }
        }
    }
}
