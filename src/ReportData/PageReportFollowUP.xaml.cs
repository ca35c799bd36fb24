/*
 * Lets a user pick a follow-up status from a radio group, optionally pick a detail option for that
 * status, type a note, and post them to the "REPORTFOLLOWUP" web API. The status setting is a
 * comma-separated string, and an entry such as "Call_Back:Yes#No" becomes radio item "Call Back"
 * with details "Yes" and "No" tagged with that name. The FollowUPStatus setter fills both
 * radioAction and listOpsiDetail. Selecting a radio item filters listOpsiDetail into pickerDetail,
 * and picking a detail stores it in opsiDetail. On submit, status and detail are joined and, after
 * confirmation, SimpanData sends them with the report codes and the logged-in user's name.
 */
using System;
using System.Collections.Generic;
using Acr.UserDialogs;
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using MelsaFen;
using MelsaFen.EvraRex;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.ReportData
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageReportFollowUP : ContentPage
    {
        #region Elements

        /// <summary>
        /// Detail chosen in pickerDetail; reset to "" on every radio change and appended to the
        /// status on submit only when not empty.
        /// </summary>
        string opsiDetail = "";
        /// <summary>
        /// Detail options parsed from the setting string; each entry's Type holds the status name
        /// it belongs to, which is how radioAction_OnChangeSelected matches them.
        /// </summary>
        List<ModelUmum> listOpsiDetail = new List<ModelUmum>();
        string statusFollowUp = "";
        public String ReportKode { get; set; } = "";
        public String ReportName { get; set; } = "";
        public String ReportDataKode { get; set; } = "";

        public String FollowUPStatus
        {
            // Spaces are removed before underscores become spaces, so "Call_Back" shows as "Call
            // Back" while "Call Back" would become "CallBack". Each assignment appends to
            // radioAction without clearing existing items.
            set
            {
                List<ModelUmum> listDataView = new List<ModelUmum>();
                followUPStatus = value;
                string[] setting = followUPStatus.Split(',');
                listOpsiDetail = new List<ModelUmum>();
                foreach (string pl in setting)
                {
                    string plg = pl.Replace(" ", "").Replace("_", " ");

                    try
                    {
                        if (plg.Contains(":"))
                        {
                            // Only the text between the first and second colon is read as details.
                            // "A:" yields one empty detail, because Split returns ["A", ""].
                            string[] param = plg.Split(':');
                            plg = param[0];
                            string[] details = param[1].Split('#');
                            foreach (string detailplg in details)
                            {
                                listOpsiDetail.Add(new ModelUmum() { Kode = detailplg, Keterangan = detailplg, Type = plg });
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // A parse failure is only logged, and the entry is still added as a radio
                        // item below.
                        Global.ShowLog("Error2 : " + e.Message);
                    }

                    listDataView.Add(new ModelUmum() { Kode = plg, Keterangan = plg });
                    // The radio item is the part before the colon, so it equals the Type of its
                    // details.
                    radioAction.AddItem(plg);
                }
            }
        }

        string followUPStatus = "";

        /// <summary>
        /// Rebuilds only listOpsiDetail from a setting string and leaves radioAction items as they
        /// are.
        /// </summary>
        public void ReloadDataOpsi(string settingData)
        {
            try
            {
                listOpsiDetail = new List<ModelUmum>();
                // Spaces are stripped from the whole string first, so the later underscore
                // replacement produces the only spaces in names.
                settingData = settingData.Replace(" ", "");
                string[] setting = settingData.Split(',');
                foreach (string pl in setting)
                {
                    string plg = pl.Replace("_", " ");
                    try
                    {
                        if (plg.Contains(":"))
                        {
                            string[] param = plg.Split(':');
                            plg = param[0];
                            string[] details = param[1].Split('#');
                            foreach (string detailplg in details)
                            {
                                listOpsiDetail.Add(new ModelUmum() { Kode = detailplg, Keterangan = detailplg, Type = plg });
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Global.ShowLog("Error2 : " + e.Message);
                    }
                }
            }
            catch (Exception e)
            {
                Global.ShowLog("Error : " + e.Message);
            }
        }

        public void ReloadDataOpsi2(string settingData)
        {
            try
            {
                List<ModelUmum> listDataView = new List<ModelUmum>();
                listOpsiDetail = new List<ModelUmum>();
                followUPStatus = settingData;
                FollowUPStatus = followUPStatus.Replace(" ", "");
                string[] setting = followUPStatus.Split(',');
                foreach (string pl in setting)
                {
                    string plg = pl.Replace("_", " ");

                    try
                    {
                        if (plg.Contains(":"))
                        {
                            string[] param = plg.Split(':');
                            plg = param[0];
                            string[] details = param[1].Split('#');
                            foreach (string detailplg in details)
                            {
                                listOpsiDetail.Add(new ModelUmum() { Kode = detailplg, Keterangan = detailplg, Type = plg });
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Global.ShowLog("Error2 : " + e.Message);
                    }

                    listDataView.Add(new ModelUmum() { Kode = plg, Keterangan = plg });
                }
            }
            catch (Exception e)
            {
                Global.ShowLog("Error : " + e.Message);
            }
        }


        #endregion

        /// <summary>
        /// Starts with no detail chosen; radio items come only after FollowUPStatus or
        /// ReloadDataOpsi2 is set.
        /// </summary>
        public PageReportFollowUP()
        {
            InitializeComponent();
            Title = "Follow UP Report";
            opsiDetail = "";
        }

        #region Methods

        void OnButtonBack_Clicked(object sender, EventArgs e)
        {
            try
            {
                Navigation.PopAsync();
            }
            catch { }
        }

        /// <summary>
        /// Example: status "Call Back" with detail "Yes" is sent as "Call Back-Yes". Both the
        /// status and the note must be non-empty, or an info alert is shown instead.
        /// </summary>
        async void OnButtonSubmit_Clicked(object sender, EventArgs e)
        {
            statusFollowUp = radioAction.ValueSelected;
            if (StaticItems.CekNotEmpty(opsiDetail))
            {
                statusFollowUp = statusFollowUp + "-" + opsiDetail;
            }
            string ket = entryKeterangan.Text;
            try
            {
                if (StaticItems.CekNotEmpty(statusFollowUp) && StaticItems.CekNotEmpty(ket))
                {
                    if (await DisplayAlert("Confirm", "Are you sure to save this FollowUp?", "Yes", "No"))
                    {
                        // SimpanData is async void and not awaited, so this handler returns as
                        // soon as the save starts.
                        SimpanData(statusFollowUp, ket);
                    }
                }
                else
                {
                    await DisplayAlert("Info", "Please fill data!", "OK");
                }
            }
            catch { }
        }

        /// <summary>
        /// Keeps only details whose trimmed Type equals the selected status, refills pickerDetail
        /// with them, and clears opsiDetail so a detail from the previous status is never sent.
        /// </summary>
        void radioAction_OnChangeSelected(object sender, ItemModel e)
        {
            RFRadioButton today = (RFRadioButton)sender;
            statusFollowUp = today.ValueSelected;

            try
            {
                opsiDetail = "";
                List<ModelUmum> datadetailopsi = new List<ModelUmum>();
                foreach (var data in listOpsiDetail)
                {
                    if (data.Type.Trim().Equals(statusFollowUp.Trim()))
                    {
                        datadetailopsi.Add(data);
                    }
                }

                if (pickerDetail.Items.Count > 0)
                {
                    pickerDetail.Items.Clear();
                }

                // The detail layout is shown only when the chosen status has at least one detail.
                if (datadetailopsi.Count > 0)
                {
                    layoutDetailOpsi.IsVisible = true;

                    foreach (var data in datadetailopsi)
                    {
                        pickerDetail.Items.Add(data.Keterangan);
                    }
                }
                else
                {
                    layoutDetailOpsi.IsVisible = false;
                }
            }
            catch { }
        }

        void SelectedDetailValue_Changed(object sender, EventArgs e)
        {
            try
            {
                // A cleared picker gives a null SelectedItem, which the cast passes through as
                // null.
                opsiDetail = (string)pickerDetail.SelectedItem;
            }
            catch { }
        }

        #endregion
        /// <summary>
        /// Sends the five positional params in fixed order: report code, report data code, combined
        /// status, note, user name. The loading dialog stays up until both alerts inside the using
        /// block are dismissed.
        /// </summary>
        public async void SimpanData(string status, string keterangan)
        {
            using (UserDialogs.Instance.Loading("Loading..."))
            {
                try
                {
                    Dictionary<string, string> parameters = new Dictionary<string, string>();
                    parameters.Add("params[0]", ReportKode);
                    parameters.Add("params[1]", ReportDataKode);
                    parameters.Add("params[2]", status);
                    parameters.Add("params[3]", keterangan);
                    parameters.Add("params[4]", App.StaffLogin.UserName);
                    ResponseMain response = await WebService.PostApiLoad<ResponseMain>(
                        "REPORTFOLLOWUP", parameters, false);

                    // Success needs both the transport message "success" and response status
                    // "true", compared case-insensitively.
                    if (WebService.pesan.ToLower().Equals("success") && response.status.ToLower().Equals("true"))
                    {
                        // Sets the shared flag before leaving the page.
                        StaticItems.adaBookingBaru = true;
                        Global.ShowLog("Sukses Simpan ");
                        await DisplayAlert("Success", "Success!", "Oke");
                        try
                        {
                            await Navigation.PopAsync();
                        }
                        catch { }
                    }
                    else
                    {
                        Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + response.pesan);
                        // The fallback text is passed to StaticItems.getErrMessage together with
                        // WebService.pesan.
                        string err_message = StaticItems.getErrMessage(WebService.pesan, 1, "Some Proses Failed, Please Submit again!");
                        await DisplayAlert("Info", err_message, "Oke");
                    }
                }
                catch (Exception ex)
                {
                    // Any exception reaching here shows this generic warning, including a null
                    // response at the status check.
                    await DisplayAlert("Warning", "X Some Proses Failed, Please Submit again!", "Oke");
                    Global.ShowLog("Gagal Simpan : " + ex.Message);
                }
            }
        }
    }
}
