/*
 * Shows a popup that collects a free-text note and, optionally, a plan date, then posts them to
 * the "CUSTPLANINGSPK" endpoint. The constructor builds one grid row per input, each held as a
 * CustomInput in lsInputData. Callers set ListParams before the user presses Next: each entry is
 * either a literal value or an "InputN" token that GetInputText turns into the Nth input's text.
 * Results are reported through OnSubmited as "NULL" (an input is blank) or "SUCCESS", and only
 * success closes the popup.
 */
using Acr.UserDialogs;
using TalsaVex.Service;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.Dialog
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DialogSetPlanSPK : PopupPage
    {
        /// <summary>
        /// Raised with "NULL" when validation fails, or with "SUCCESS" after the server accepts the
        /// plan.
        /// </summary>
        public event EventHandler<string> OnSubmited;
        /// <summary>
        /// False from construction until CloseDialog or OnDisappearing sets it back to true.
        /// </summary>
        public bool isClosedDialog = true;
        public List<CustomInput> lsInputData = new List<CustomInput>();
        public List<string> lsParamsData = new List<string>();
        public DialogSetPlanSPK(bool showDate = true)
        {
            InitializeComponent();
            lsInputData = new List<CustomInput>();
            lsParamsData = new List<string>();

            // The dialog takes 67% of the device width; this must come after InitializeComponent,
            // which creates gridMain.
            gridMain.WidthRequest = StaticItems.deviceWidth * 0.67;
            isClosedDialog = false;

            buttonNext.Clicked += ButtonNext_Clicked;

            // The note is row 0, so it is "Input1"; the date, when shown, is row 1 and "Input2".
            AddInputView("Keterangan", 0);
            if (showDate)
            {
                AddInputView("Tgl Plan", 1);
            }
            btnCloseDialog.IsVisible = true;
            btnCloseDialog.Source = Utils.Icon64.getIcon(Utils.Icon64.Cross);
            TapGestureRecognizer tapCancelImage = new TapGestureRecognizer();
            tapCancelImage.Tapped += ActionClose_Tapped;
            btnCloseDialog.GestureRecognizers.Add(tapCancelImage);
        }

        public string TitleDialog
        {
            get { return labelBarPopup.Text; }
            set { labelBarPopup.Text = value; }
        }

        public string Message
        {
            get { return labelMessage.Text; }
            set
            {
                labelMessage.Text = value;
                labelMessage.IsVisible = CekNotEmpty(value);
            }
        }

        public string[] ListParams
        {
            get { return lsParamsData.ToArray(); }
            // Replaces, not appends: earlier entries are cleared first. A null array makes the
            // foreach throw into the empty catch, which leaves the list cleared.
            set
            {
                string[] jj = value;
                try
                {
                    if (lsParamsData.Count > 0)
                    {
                        lsParamsData.Clear();
                    }

                    foreach (string ab in jj)
                    {
                        lsParamsData.Add(ab);
                    }
                }
                catch
                {

                };
            }
        }

        /// <summary>
        /// True only when the string holds at least one non-whitespace character.
        /// </summary>
        public bool CekNotEmpty(string kata)
        {
            return (!string.IsNullOrEmpty(kata)
                             && !string.IsNullOrWhiteSpace(kata)
                             && !(kata.Replace(" ", "").Equals("")));
        }

        public void AddInputView(string judul, int type = 0)
        {
            try
            {
                // Each row adds exactly three children (label, colon, input), so the child count
                // divided by 3 is the next free row: 0 children gives row 0, and 3 gives row 1.
                int jumlahInput = (gridContent.Children.Count / 3);
                gridContent.Children.Add(NewLabel(judul), 0, jumlahInput);
                gridContent.Children.Add(NewLabel(":"), 1, jumlahInput);
                CustomInput ip = new CustomInput(type) { IdInput = jumlahInput, Placeholder = (judul) };
                lsInputData.Add(ip);
                gridContent.Children.Add(ip, 2, jumlahInput);
            }
            catch
            {

            }
        }

        public Label NewLabel(string text)
        {
            return new Label()
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start,
                Text = text,
                FontSize = 16
            };
        }

        /// <summary>
        /// Values without "Input" come back unchanged. "InputN" gives the text of the Nth input
        /// (1-based). An N past the last input gives the date seven days from today, so with only
        /// the note shown, "Input2" yields that date.
        /// </summary>
        public string GetInputText(string kode)
        {
            try
            {
                // Prefixing "###" keeps a null kode from throwing; null then falls through and is
                // returned as null.
                if (("###" + kode).Contains("Input"))
                {
                    int numb = Convert.ToInt32(kode.Replace("Input", ""));

                    if (numb <= lsInputData.Count)
                    {
                        kode = lsInputData[numb - 1].Text;
                    }
                    else
                    {
                        DateTime nw = DateTime.Today;
                        nw = nw.AddDays(7);
                        kode = nw.ToString("yyyy-MM-dd");
                    }
                }
            }
            catch
            {

            }

            return kode;
        }

        /// <summary>
        /// True when every input has a non-blank value, and also when there are no inputs. Date
        /// inputs always produce a formatted date, so in practice only the text entry can make this
        /// false.
        /// </summary>
        public bool hasAnswer
        {
            get
            {
                try
                {
                    foreach (CustomInput cus in lsInputData)
                    {
                        if (!CekNotEmpty(cus.Text))
                        {
                            return false;
                        }
                    }
                }
                catch
                {

                }
                return true;
            }
        }


        private async void ButtonNext_Clicked(object sender, EventArgs e)
        {
            // A blank input raises "NULL" with no request sent, and the dialog stays open.
            if (!hasAnswer)
            {
                InvokeOnSubmited("NULL");
                return;
            }

            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
            {
                // Keys are positional: params[0], params[1] and so on, following the order of
                // ListParams.
                Dictionary<string, string> paramsD = new Dictionary<string, string>();
                int idparam = 0;
                foreach (string dwl in lsParamsData)
                {
                    paramsD.Add("params[" + idparam + "]", GetInputText(dwl));
                    idparam++;
                }
                ResponseMain jenisrespon = await WebService.PostApiLoad<ResponseMain>("CUSTPLANINGSPK", paramsD, false);

                ResponseMain fd = jenisrespon;
                // Success needs both the service's message to read "success" and the response
                // status to read "true", compared case-insensitively. In any other case no event
                // fires and the dialog stays open.
                if (WebService.pesan.ToLower().Equals("success") && "true".Equals(fd.status?.ToLower()))
                {
                    InvokeOnSubmited("SUCCESS");
                    CloseDialog();
                }
            }
        }

        private void InvokeOnSubmited(string pesan)
        {
            OnSubmited?.Invoke(this, pesan);
        }
        private void ActionClose_Tapped(object sender, EventArgs e)
        {
            CloseDialog();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            isClosedDialog = true;
        }
        /// <summary>
        /// Returning false means a tap outside the popup does not dismiss it; it closes only
        /// through the cross icon or a successful submit.
        /// </summary>
        protected override bool OnBackgroundClicked()
        {
            return false;
        }

        public async void CloseDialog()
        {
            try
            {
                isClosedDialog = true;
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.RemovePageAsync(this, true);
            }
            catch
            {
                    
            }
        }

        public async void Show()
        {
            await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PushAsync(this, true);
        }

        /// <summary>
        /// Holds both a DatePicker and an Entry, but only the one matching the type is visible: 0
        /// for text, 1 for date.
        /// </summary>
        public class CustomInput : ContentView
        {
            private DatePicker dateInput;
            private Entry textInput;

            private int typeInput;
            private int idInput;
            public int IdInput
            {
                set { idInput = value; }
                get { return idInput; }
            }

            public string Placeholder
            {
                // Only the text entry receives the placeholder; the date picker shows none.
                set { textInput.Placeholder = value; }
            }

            public string Text
            {
                // Type 0 returns the entry's text, which is null until the user types. Type 1
                // returns the picked date as yyyy-MM-dd. Any other type returns an empty string.
                get
                {
                    string txt = "";
                    try
                    {
                        if (typeInput == 0)
                        {
                            txt = textInput.Text;
                        }
                        else if (typeInput == 1)
                        {
                            txt = dateInput.Date.ToString("yyyy-MM-dd");
                        }
                    }
                    catch
                    {

                    }
                    return txt;
                }
            }

            public CustomInput(int type = 0)
            {
                typeInput = type;

                dateInput = new DatePicker()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Format = "yyyy-MM-dd",
                    IsVisible = (type == 1)
                };

                textInput = new Entry()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Placeholder = "Input",
                    IsVisible = (type == 0)
                };

                StackLayout panelInput = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children = { dateInput, textInput }
                };

                Content = panelInput;
            }
        }
    }
}
