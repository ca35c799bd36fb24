/*
 * A page that shows the matching history of one unit, keyed by the frame number passed to the
 * constructor. LoadData posts that number to the service. The first returned row becomes the
 * grid's column titles through addHeader, and the remaining rows fill listData, which footerGrid
 * pages through. The CLEAR toolbar item asks for confirmation, then calls ExecMachingUnit, which
 * reloads the page after a successful post. ADD hands a new stock page to MessagingCenter, but
 * only when PageDetailMachingUnit.RRN is filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using TalsaVex.Utils;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.Unit;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PageMachingUnit : ContentPage
{
    /// <summary>
    /// Frame number of the unit, sent as params[0] to the service calls and passed to the stock
    /// page.
    /// </summary>
    public string nomorRangka = "";
    /// <summary>
    /// Pager wrapping dataGridReport; LoadData sets its ItemsSource.
    /// </summary>
    private DataGridPagination<ReportList> footerGrid;
    /// <summary>
    /// Data rows from the last successful load, which is every row except the first.
    /// </summary>
    List<ReportList> listData;
    /// <summary>
    /// Filled in the same loop as listData, so it holds the same rows.
    /// </summary>
    List<ReportList> ListMasterCustomer;
    /// <summary>
    /// Action definitions turned into button columns in addHeader; the shown code only creates it
    /// empty, so that loop adds nothing.
    /// </summary>
    List<ModelUmum> listAction;
    /// <summary>
    /// Titles matched case-insensitively by isHidenColumn and skipped as columns; starts with
    /// "Kode".
    /// </summary>
    public List<string> listColumnHide;
    public List<string> listColumnNormal;
    /// <summary>
    /// First data row after a load, or null when the load returned no data rows.
    /// </summary>
    private ReportList dtMachingAktif;

    /// <summary>
    /// First row of the last load, whose fields supply the column titles.
    /// </summary>
    private ReportList headerData;
    public PageMachingUnit(string noRangka)
    {
        InitializeComponent();
        nomorRangka = noRangka;
        listData = new List<ReportList>();
        ListMasterCustomer = new List<ReportList>();
        listAction = new List<ModelUmum>();
        listColumnHide = new List<string>();
        listColumnNormal = new List<string>();
        listColumnHide.Add("Kode");

        Title = "Maching Unit";
        // dataGridReport must already exist from InitializeComponent before the pager can wrap it
        // and be added to layoutContent.
        footerGrid = new DataGridPagination<ReportList>(dataGridReport);
        layoutContent.Children.Add(footerGrid);

        var tbClear = new ToolbarItem();
        tbClear.Text = "CLEAR";
        tbClear.Clicked += ToolbarClear_Clicked;
        ToolbarItems.Add(tbClear);

        var tbAdd = new ToolbarItem();
        tbAdd.Text = "ADD";
        tbAdd.Clicked += ToolbarAdd_Clicked;
        ToolbarItems.Add(tbAdd);
    }

    private void ToolbarAdd_Clicked(object sender, EventArgs e)
    {
        // ADD only works once RRN on the detail page is non-empty; otherwise the alert asks the
        // user to import MDP first.
        if (StaticItems.CekNotEmpty(PageDetailMachingUnit.RRN))
        {
            // Sends a new stock page as the "LoadPageUnit" message; the subscriber decides how it
            // is shown.
            MessagingCenter.Send((ContentPage)new PageMatchingUnitStok(nomorRangka), "LoadPageUnit");
        }
        else
        {
            DisplayAlert("INFO", "RRN pada Unit ini masih kosong.\nSilahan Import MDP terlebih dahulu!", "OK");
        }
    }

    private async void ToolbarClear_Clicked(object sender, EventArgs e)
    {
        try
        {
            // Nothing is posted unless the user picks Yes; any exception here is swallowed.
            if (await DisplayAlert("Konfirmasi", "Apakah anda yakin ingin menghapus Maching Unit ini?", "Yes", "No"))
            {
                ExecMachingUnit(nomorRangka, "CLEAR", "CLEAR MATCHING UNIT");
            }
        }
        catch
        {
        }
    }
    /// <summary>
    /// Posts three positional params; for a clear, spk carries the literal "CLEAR". Being async
    /// void, callers cannot await it or see its errors.
    /// </summary>
    public async void ExecMachingUnit(string NoRangka, string spk, string keterangan = "")
    {
        // The loading dialog stays up until the using block ends, after the alerts and the reload
        // have been awaited.
        using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", show: true))
        {
            try
            {
                var p = new Dictionary<string, string>
                    {
                        { "params[0]", NoRangka},
                        { "params[1]", spk},
                        { "params[2]", keterangan}
                    };
                var res = await WebService.PostApiLoad<ResponseMain>("MACHINGUNITADDMATCHING", p, false);
                // Success needs both the transport message "success" and the response status
                // "true", compared case-insensitively.
                if (WebService.pesan.ToLower().Equals("success") && res.status.ToLower().Equals("true"))
                {
                    Global.ShowLog("Sukses Simpan ");
                    await DisplayAlert("Info", "Success Simpan", "Oke");
                    // Reloads with the page's own frame number, not the NoRangka argument.
                    await LoadData(nomorRangka);
                }
                else
                {
                    Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + res.pesan);
                    await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
                }
            }
            catch (Exception ex_)
            {
                await DisplayAlert("Warning", "Some Proses Failed, Please Submit again!", "Oke");
                Global.ShowLog("Gagal Simpan : " + ex_.Message);
            }
        }
    }
    /// <summary>
    /// Posts the frame number with four empty params to SIMPANMACHINGUNIT; exceptions are silently
    /// ignored.
    /// </summary>
    private async void ClearMachingUnit()
    {
        using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", show: true))
        {
            try
            {
                var p = new Dictionary<string, string>
                {
                    { "params[0]", nomorRangka},
                    { "params[1]", "" },
                    { "params[2]", "" },
                    { "params[3]", "" },
                    { "params[4]", "" }
                };
                var res = await WebService.PostApiLoad<ResponseMain>("SIMPANMACHINGUNIT", p, false);
                if (WebService.pesan.ToLower().Equals("success") && res.status.ToLower().Equals("true"))
                {
                    await DisplayAlert("Success", "Success Clear Maching Unit", "Oke");
                    await LoadData(nomorRangka);
                }
                else
                {
                    Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + res.pesan);
                    await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
                }
            }
            catch
            {
            }
        }
    }
    /// <summary>
    /// Returns true when the load failed and false when it succeeded.
    /// </summary>
    public async Task<bool> LoadData(string KodeNota)
    {
        var adaErrorLoad = false;
        try
        {
            Global.ShowLog("Mulai Load History");
            var p = new Dictionary<string, string> { { "params[0]", KodeNota } };
            var result = await WebService.PostApiLoad<ReportList>("UNITDETAILMACHINGHISTORY", p, true);
            // Lists are cleared only after a successful response, so a failed load leaves the
            // previous rows on screen.
            if (WebService.pesan.ToLower().Equals("success"))
            {
                #region clear SPK
                if (listData.Count > 0)
                {
                    listData.Clear();
                }
                if (ListMasterCustomer.Count > 0)
                {
                    ListMasterCustomer.Clear();
                }

                Global.ShowLog("RePort : " + result.result.Count);
                if (result.result.Count > 0)
                {
                    // The first item only defines columns. For example, 4 returned items give one
                    // header and 3 grid rows.
                    int cekHead = 0;
                    foreach (var item in result.result)
                    {
                        if (cekHead == 0)
                        {
                            addHeader(item);
                        }
                        else
                        {
                            listData.Add(item);
                            ListMasterCustomer.Add(item);
                        }
                        cekHead++;
                    }
                }
                #endregion
                // The empty-state message is shown only when there are no data rows.
                messageView.IsVisible = (listData.Count > 0) ? false : true;
                footerGrid.ItemsSource = listData;
                if (listData.Count > 0)
                {
                    dtMachingAktif = listData[0];
                }
                else
                {
                    dtMachingAktif = null;
                }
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
        return adaErrorLoad;
    }
    /// <summary>
    /// Rebuilds the grid's columns from the header row. The title at index col binds to "Column" +
    /// (col + 1), so index 0 binds Column1. Hidden titles still use up their index, which keeps
    /// later bindings aligned with row fields.
    /// </summary>
    public void addHeader(ReportList head)
    {
        headerData = head;
        var aksesFitur = head.toArray;
        ///Hasil Report
        dataGridReport.clearColumnHeader();
        for (int col = 0; col < aksesFitur.Length; col++)
        {
            if (!isHidenColumn(aksesFitur[col]))
            {
                if (string.IsNullOrEmpty(aksesFitur[col]) || string.IsNullOrWhiteSpace(aksesFitur[col]))
                {
                    // The first blank title ends column building; any later titles are ignored.
                    break;
                }
                else
                {
                    DataGridColumn newCol = new DataGridColumn()
                    {
                        Text = aksesFitur[col],
                        BindingName = ("Column" + (col + 1))
                    };

                    // Any title containing "telp", in any case, becomes a clickable cell that
                    // dials the value.
                    if (aksesFitur[col].ToLower().Equals("notelpn") ||
                        aksesFitur[col].ToLower().Contains("telp") ||
                        aksesFitur[col].ToLower().Equals("telpn"))
                    {
                        newCol.type = TypeCell.TextClicked;
                        newCol.BindingID = ("Column" + (col + 1));
                        newCol.Clicked += actionCallPhone_Clicked;
                    }

                    dataGridReport.AddHeader = newCol;
                }
            }
        }

        ///List Button
        foreach (var item in listAction)
        {
            // Only actions whose IsSetting is "0" get a 120-wide button column bound to their
            // LinkDetail.
            if (item.IsSetting.Equals("0"))
            {
                string _editName = item.LinkDetail;
                dataGridReport.AddHeader = new DataGridColumn()
                {
                    Text = item.Keterangan,
                    BindingName = _editName,
                    width = (GridLength)(120),
                    type = TypeCell.Button,
                    Clicked = actionReportClick
                };
            }
        }
    }
    /// <summary>
    /// Linear, case-insensitive scan; returns false when listColumnHide is empty.
    /// </summary>
    public bool isHidenColumn(string Column)
    {
        foreach (string s in listColumnHide)
        {
            if (s.ToLower().Equals(Column.ToLower()))
            {
                return true;
            }
        }
        return false;
    }
    private void actionCallPhone_Clicked(object sender, EventArgs e)
    {
        // The button's ClassId is used as the number to dial.
        var selectedIndex1 = ((Button)sender).ClassId;
        Global.ShowLog("Call : " + selectedIndex1);
        StaticItems.CallNumber(selectedIndex1, "");
    }
    /// <summary>
    /// Only logs the clicked button's ClassId.
    /// </summary>
    void actionClick(object sender, EventArgs e)
    {
        var selectedIndex1 = ((Button)sender).ClassId;
        Global.ShowLog("Data : " + selectedIndex1);
    }
    /// <summary>
    /// Handler for action button columns; it only logs the ClassId.
    /// </summary>
    void actionReportClick(object sender, EventArgs e)
    {
        var selectedIndex1 = ((Button)sender).ClassId;
        Global.ShowLog("Data : " + selectedIndex1);
    }
}
