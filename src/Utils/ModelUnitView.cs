/*
 * Shows Xamarin.Forms cards where a user enters a car they own: a model picked from a searchable
 * popup, a year picked from a generated list, and a free-text car field, with a delete icon that
 * hides the card. Selections and committed text go into public string fields, which callers read
 * directly or through DataLastUnit. The model choices come from the "MEREKMOBIL" web call and are
 * cached in StaticItems.Items_ModelUnit, so every card shares one list. The two view classes open
 * the popups through different entry controls and map UpdateData's record fields differently. A
 * converter that maps the text "ya" to true is also included.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace TalsaVex.Utils
{
    /// <summary>
    /// Card whose model and year fields are RFSearchEntry controls that open popups when clicked;
    /// kodeUnit starts as "NEW" instead of empty.
    /// </summary>
    public class ModelUnitViewNew : ContentView
    {
        StackLayout layout_utama;
        Entry entryJawab;
        MelsaFen.EvraRex.RFSearchEntry entryModel;
        MelsaFen.EvraRex.RFSearchEntry entryTahun;
        /// <summary>
        /// These fields, not the entry texts, are what DataLastUnit reports, and they lag behind
        /// the entries until a popup selection, a Completed event or an isHasEmptyUnit read copies
        /// the text across.
        /// </summary>
        public string model, unit, kodeUnit, tahunUnit;
        public bool isDeleted;
        /// <summary>
        /// Holds only the most recently opened popup from either picker, so isCloseDialog can see
        /// and close just that one.
        /// </summary>
        Dialog.DialogSearchList popupType;
        public ModelUnitViewNew(bool deleteHide = false)
        {
            model = "";
            unit = "";
            // Stays "NEW" until UpdateData replaces it with the record's KodePertanyaan, and
            // DataLastUnit passes it on as is.
            kodeUnit = "NEW";
            tahunUnit = "";
            Label lblTitel = new Label { HorizontalOptions = LayoutOptions.FillAndExpand, Text = "Mobil Yang dimiliki:", TextColor = Color.Black, FontSize = 18 };

            entryModel = new MelsaFen.EvraRex.RFSearchEntry
            {
                Placeholder = "Select Model",
                Text = "",
                TextColor = Color.Black
            };
            // Clicking the model field opens the model popup, and the chosen value arrives through
            // TimeSelected.
            entryModel.onClicked += (s, e) => ShowSearchAnswer();
            entryTahun = new MelsaFen.EvraRex.RFSearchEntry
            {
                Placeholder = "Select Tahun",
                Text = "",
                TextColor = Color.Black
            };
            entryTahun.onClicked += (s, e) => ShowTahunAnswer();
            entryJawab = new Entry
            {
                Placeholder = "Type Your Car",
                Keyboard = Keyboard.Text,
                Text = "",
                TextColor = Color.Black
            };
            // Typed car text reaches unit only when the user presses return; otherwise
            // isHasEmptyUnit picks it up, and only if unit is still empty.
            entryJawab.Completed += ActionTextComplete;
            Image imgDelete = new Image { Source = ImageSource.FromFile("icon_delete.png"), WidthRequest = 32, HeightRequest = 32, HorizontalOptions = LayoutOptions.End };
            // With deleteHide true the icon is hidden and the user cannot remove this card.
            imgDelete.IsVisible = !deleteHide;
            var tapImgDelete = new TapGestureRecognizer();
            // Deleting only hides the view and sets isDeleted; the view stays in its parent, so
            // code collecting units must test isDeleted to skip it.
            tapImgDelete.Tapped += (s, e) =>
            {
                isDeleted = true;
                IsVisible = false;
            };
            imgDelete.GestureRecognizers.Add(tapImgDelete);

            layout_utama = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = {
                    new StackLayout//butir Title
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.Start,
                        Orientation = StackOrientation.Horizontal,
                        Children = { lblTitel, imgDelete }
                    },
                    entryModel, entryTahun, entryJawab
                }
            };
            Frame template = new Frame
            {
                BorderColor = Color.LightBlue,
                CornerRadius = 5,
                Padding = 10,
                Margin = new Thickness(0, 0, 0, 10),
                Content = layout_utama
            };
            Content = template;
        }
        /// <summary>
        /// Loads a saved record: KodePertanyaan becomes kodeUnit, Kode becomes model and the model
        /// field text, Keterangan the car text and Tahun the year in both field and text.
        /// </summary>
        public void UpdateData (Service.Respons.Jawaban dat)
        {
            kodeUnit = dat.KodePertanyaan;
            model = dat.Kode;
            unit = dat.Keterangan;
            tahunUnit = dat.Tahun;
            entryModel.Text = dat.Kode;
            entryJawab.Text = dat.Keterangan;
            entryTahun.Text = dat.Tahun;
        }
        /// <summary>
        /// Builds a new Jawaban on every read from the fields, passing model and unit to the
        /// constructor and setting KodePertanyaan and Tahun; reading isHasEmptyUnit first copies
        /// uncommitted entry text into empty fields.
        /// </summary>
        public Service.Respons.Jawaban DataLastUnit => new Service.Respons.Jawaban(model, unit)
        {
          KodePertanyaan = kodeUnit,  Tahun = tahunUnit
        };

        void ActionModelTextComplete(object sender, EventArgs e)
        {
            Entry entrytest = (Entry)sender;
            model = entrytest.Text;
        }

        void ActionTextComplete(object sender, EventArgs e)
        {
            Entry entrytest = (Entry)sender;
            unit = entrytest.Text;
        }

        /// <summary>
        /// Returns true when model, unit or tahunUnit is still empty after copying entry text into
        /// whichever of them is empty. A field that already holds a value is never refreshed from
        /// its entry, so later typing is ignored. Example: model "" with entryModel.Text "X" sets
        /// model to "X" and that check passes. Any exception reports false, the same as fully
        /// filled.
        /// </summary>
        public bool isHasEmptyUnit
        {
            get
            {
                try
                {
                    if (!StaticItems.CekNotEmpty(model))
                    {
                        model = entryModel.Text;
                    }
                    if (!StaticItems.CekNotEmpty(unit))
                    {
                        unit = entryJawab.Text;
                    }
                    if (!StaticItems.CekNotEmpty(tahunUnit))
                    {
                        tahunUnit = entryTahun.Text;
                    }
                    if (StaticItems.CekNotEmpty(model)
                        && StaticItems.CekNotEmpty(unit)
                        && StaticItems.CekNotEmpty(tahunUnit))
                        return false;
                    else
                        return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Reports true when no popup was opened or the last one is closed; otherwise it asks that
        /// popup to close and reports false, so a first call with a popup open closes it and a
        /// later call reports true. An exception reports true.
        /// </summary>
        public bool isCloseDialog
        {
            get
            {
                try
                {
                    if (popupType == null)
                        return true;
                    if (popupType != null && popupType.isClosedDialog)
                    {
                        return true;
                    }
                    popupType.CloseDialog();
                    return false;
                }
                catch (Exception)
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Lists every year from the current year down to 1980 inclusive, newest first, so a
        /// current year Y gives Y − 1980 + 1 entries.
        /// </summary>
        public async void ShowTahunAnswer()
        {
            List<Dialog.DataPopup> list = new List<Dialog.DataPopup>();
            int tahun = DateTime.Now.Year;
            for (int i = tahun; i >= 1980; i--)
            {
                // Kode holds the bare year and Value the labelled text "Tahun" plus the year;
                // TahunUnitSelected stores each in a different place.
                list.Add(new Dialog.DataPopup($"{i}", $"Tahun {i}", true));
            }

            popupType = new Dialog.DialogSearchList(list) {
                HasSystemPadding = true,
                TitleView = "Select Tahun"
            };
            // A new popup is created on each open, so the handler is attached once per popup and
            // selections never fire twice.
            popupType.CallbackEvent += TahunUnitSelected;
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupType);
        }

        private void TahunUnitSelected(object sender, Dialog.DataPopup e)
        {
            // tahunUnit keeps the bare year while the field shows the labelled text, so the two
            // differ after a selection.
            tahunUnit = e.Kode;
            entryTahun.Text = e.Value;
        }

        /// <summary>
        /// Fetches the model list from the web service only while the shared cache is empty,
        /// filling both the popup list and the cache; later calls, from any card, build the list
        /// from the cache. The loading dialog is disposed once the list is built, before the popup
        /// is shown.
        /// </summary>
        public async void ShowSearchAnswer()
        {
            List<Dialog.DataPopup> list = new List<Dialog.DataPopup>();
            using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
            {
                if (StaticItems.Items_ModelUnit.Count <= 0)
                {
                    StaticItems.Items_ModelUnit.Clear();
                    // If the call returns no items the cache stays empty, so the next open fetches
                    // again.
                    var req = await WebService.PostApiLoad<Service.Respons.Jawaban>("MEREKMOBIL", null, false);
                    foreach (var item in req.result)
                    {
                        // Kode and Value both get Keterangan, so the model stored on selection is
                        // the displayed name.
                        list.Add(new Dialog.DataPopup(item.Keterangan, item.Keterangan, true));
                        StaticItems.Items_ModelUnit.Add(item);
                    }
                }
                else
                {
                    foreach (var item in StaticItems.Items_ModelUnit)
                    {
                        list.Add(new Dialog.DataPopup(item.Keterangan, item.Keterangan, true));
                    }
                }
            }
            popupType = new Dialog.DialogSearchList(list)
            {
                HasSystemPadding = true,
                TitleView = "Select Model"
            };
            popupType.CallbackEvent += TimeSelected;
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupType);
        }

        /// <summary>
        /// Stores the chosen display name as model and shows it in the model field.
        /// </summary>
        private void TimeSelected(object sender, Dialog.DataPopup e)
        {
            model = e.Value;
            entryModel.Text = e.Value;
        }
    }

    /// <summary>
    /// Card variant whose model and year fields are plain Entry controls; kodeUnit starts empty and
    /// there is no DataLastUnit, so callers read the public fields.
    /// </summary>
    public class ModelUnitView : ContentView
    {
        StackLayout layout_utama;
        Entry entryModel, entryJawab, entryTahun;
        public string model, unit, kodeUnit, tahunUnit;
        public bool isDeleted;
        Dialog.DialogSearchList popupType;
        public ModelUnitView(bool deleteHide = false)
        {
            model = "";
            unit = "";
            kodeUnit = "";
            tahunUnit = "";
            Label lblTitel = new Label { HorizontalOptions = LayoutOptions.FillAndExpand, Text = "Mobil Yang dimiliki:", TextColor = Color.Black, FontSize = 18 };

            entryModel = new Entry
            {
                Placeholder = "Select Model",
                Keyboard = Keyboard.Text,
                Text = "",
                TextColor = Color.Black
            };
            // Typed model text is stored only when the user presses return.
            entryModel.Completed += ActionModelTextComplete;
            // Gaining focus drops focus at once and opens the model popup, so the model is
            // normally chosen from the list.
            entryModel.Focused += (s, e) =>
             {
                 entryModel.Unfocus();
                 ShowSearchAnswer();
             };
            entryTahun = new Entry
            {
                Placeholder = "Select Tahun",
                Keyboard = Keyboard.Text,
                Text = "",
                TextColor = Color.Black
            };
            // Same focus handling for the year field, opening the year popup; the year has no
            // Completed handler, so typed text reaches tahunUnit only through isHasEmptyUnit.
            entryTahun.Focused += (s, e) =>
             {
                 entryTahun.Unfocus();
                 ShowTahunAnswer();
             };
             entryJawab = new Entry
            {
                Placeholder = "Type Your Car",
                Keyboard = Keyboard.Text,
                Text = "",
                TextColor = Color.Black
            };
            entryJawab.Completed += ActionTextComplete;
            Image imgDelete = new Image { Source = ImageSource.FromFile("icon_delete.png"), WidthRequest = 32, HeightRequest = 32, HorizontalOptions = LayoutOptions.End };
            imgDelete.IsVisible = !deleteHide;
            var tapImgDelete = new TapGestureRecognizer();
            tapImgDelete.Tapped += (s, e) =>
            {
                isDeleted = true;
                IsVisible = false;
            };
            imgDelete.GestureRecognizers.Add(tapImgDelete);

            layout_utama = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = {
                    new StackLayout//butir Title
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.Start,
                        Orientation = StackOrientation.Horizontal,
                        Children = { lblTitel, imgDelete }
                    },
                    entryModel,entryTahun, entryJawab
                }
            };
            Frame template = new Frame
            {
                BorderColor = Color.LightBlue,
                CornerRadius = 5,
                Padding = 10,
                Margin = new Thickness(0, 0, 0, 10),
                Content = layout_utama
            };
            Content = template;
        }
        /// <summary>
        /// Field mapping differs from ModelUnitViewNew: Kode becomes kodeUnit while KodePertanyaan
        /// becomes model and the model field text.
        /// </summary>
        internal void UpdateData(Service.Respons.Jawaban dat)
        {
            kodeUnit = dat.Kode;
            model = dat.KodePertanyaan;
            unit = dat.Keterangan;
            tahunUnit = dat.Tahun;
            entryModel.Text = dat.KodePertanyaan;
            entryJawab.Text = dat.Keterangan;
            entryTahun.Text = dat.Tahun;
        }

        void ActionModelTextComplete(object sender, EventArgs e)
        {
            Entry entrytest = (Entry)sender;
            model = entrytest.Text;
        }

        void ActionTextComplete(object sender, EventArgs e)
        {
            Entry entrytest = (Entry)sender;
            unit = entrytest.Text;
        }

        /// <summary>
        /// Same check and copy-back of entry text into empty fields as in ModelUnitViewNew,
        /// returning false on any exception.
        /// </summary>
        public bool isHasEmptyUnit
        {
            get
            {
                try
                {
                    if (!StaticItems.CekNotEmpty(model))
                    {
                        model = entryModel.Text;
                    }
                    if (!StaticItems.CekNotEmpty(unit))
                    {
                        unit = entryJawab.Text;
                    }
                    if (!StaticItems.CekNotEmpty(tahunUnit))
                    {
                        tahunUnit = entryTahun.Text;
                    }
                    if (StaticItems.CekNotEmpty(model)
                        && StaticItems.CekNotEmpty(unit)
                        && StaticItems.CekNotEmpty(tahunUnit))
                        return false;
                    else
                        return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Same rule as in ModelUnitViewNew: close an open popup and report false, otherwise report
        /// true.
        /// </summary>
        public bool isCloseDialog
        {
            get
            {
                try
                {
                    if (popupType == null)
                        return true;
                    if (popupType != null && popupType.isClosedDialog)
                    {
                        return true;
                    }
                    popupType.CloseDialog();
                    return false;
                }
                catch (Exception)
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Same descending year list from the current year to 1980.
        /// </summary>
        public async void ShowTahunAnswer()
        {
            List<Dialog.DataPopup> list = new List<Dialog.DataPopup>();
            int tahun = DateTime.Now.Year;
            for (int i = tahun; i >= 1980; i--)
            {
                list.Add(new Dialog.DataPopup($"{i}", $"Tahun {i}", true));
            }

            popupType = new Dialog.DialogSearchList(list) {
                HasSystemPadding = true,
                TitleView = "Select Tahun"
            };
            popupType.CallbackEvent += TahunUnitSelected;
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupType);
        }

        private void TahunUnitSelected(object sender, Dialog.DataPopup e)
        {
            tahunUnit = e.Kode;
            entryTahun.Text = e.Value;
        }

        /// <summary>
        /// Uses the same shared cache and web call as ModelUnitViewNew, so a list loaded by either
        /// class serves both.
        /// </summary>
        public async void ShowSearchAnswer()
        {
            List<Dialog.DataPopup> list = new List<Dialog.DataPopup>();
            using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
            {
                if (StaticItems.Items_ModelUnit.Count <= 0)
                {
                    StaticItems.Items_ModelUnit.Clear();
                    var req = await WebService.PostApiLoad<Service.Respons.Jawaban>("MEREKMOBIL", null, false);
                    foreach (var item in req.result)
                    {
                        list.Add(new Dialog.DataPopup(item.Keterangan, item.Keterangan, true));
                        StaticItems.Items_ModelUnit.Add(item);
                    }
                }
                else
                {
                    foreach (var item in StaticItems.Items_ModelUnit)
                    {
                        list.Add(new Dialog.DataPopup(item.Keterangan, item.Keterangan, true));
                    }
                }
            }
            popupType = new Dialog.DialogSearchList(list) {
                HasSystemPadding = true,
                TitleView = "Select Model"
            };
            popupType.CallbackEvent += TimeSelected;
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(popupType);
        }

        private void TimeSelected(object sender, Dialog.DataPopup e)
        {
            model = e.Value;
            entryModel.Text = e.Value;
        }
    }

    /// <summary>
    /// Turns text into a bool for bindings: only "ya", in any letter case, gives true; null becomes
    /// "" and gives false, and an exception gives false.
    /// </summary>
    class TextBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                var sval = (value ?? "").ToString();
                if (sval.ToLower().Equals("ya"))
                    return true;
                return false;
            }
            catch
            {
                return false;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns the bound value unchanged, so a two-way binding writes the bool back, not
            // "ya".
            return value;
        }
    }

}
