/*
 * Shows the payment-promise rows for one frame number in a paginated grid, and lets the user clear
 * them or open an add page. LoadData posts the frame number to a web endpoint. It turns the first
 * returned row into grid columns through addHeader and hands the rest to the pagination footer.
 * Clearing posts the same number with empty values to a save endpoint, then reloads. The
 * constructor does not call LoadData, so the grid stays empty until a caller does.
 */
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using TalsaVex.Utils;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.Unit;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PageJanjiBayarUnit : ContentPage
{
	/// <summary>
	/// Key for loading, clearing and adding; set once by the constructor.
	/// </summary>
	public string nomorRangka = "";
	private DataGridPagination<ReportList> footerGrid = null;
	private List<ReportList> listData = null;
	private List<ReportList> ListMasterCustomer = null;

	private List<ModelUmum> listAction = null;

	public List<string> listColumnHide = null;

	public List<string> listColumnNormal = null;

	private ReportList headerData = null;
	public PageJanjiBayarUnit(string noRangka)
	{
		InitializeComponent();
		nomorRangka = noRangka;
		listData = new List<ReportList>();
		ListMasterCustomer = new List<ReportList>();
		listAction = new List<ModelUmum>();
		// Header cells matching "Kode", ignoring case, are skipped by addHeader.
		listColumnHide = new List<string> { "Kode" };
		listColumnNormal = new List<string>();
		Title = "Janji Bayar Unit";
		// The footer wraps dataGridReport, so setting its ItemsSource fills the grid.
		footerGrid = new DataGridPagination<ReportList>(this.dataGridReport);
		layoutContent.Children.Add(footerGrid);
		ToolbarItem tb_clear = new ToolbarItem();
		tb_clear.Text = "CLEAR";
		tb_clear.Clicked += ToolbarClear_Clicked;
		ToolbarItems.Add(tb_clear);

		ToolbarItem tb_add = new ToolbarItem();
		tb_add.Text = "ADD";
		tb_add.Clicked += ToolbarAdd_Clicked;
		ToolbarItems.Add(tb_add);
	}

	private void ToolbarAdd_Clicked(object sender, EventArgs e)
	{
		// The cast fixes the sender type to ContentPage, so only subscribers registered for that
		// type under "LoadPageUnit" receive the new page.
		MessagingCenter.Send((ContentPage)new PageAddJanjiBayarUnit(nomorRangka), "LoadPageUnit");
	}

	private async void ToolbarClear_Clicked(object sender, EventArgs e)
	{
		try
		{
			if (await DisplayAlert("Konfirmasi", "Apakah anda yakin ingin menghapus Janji Bayar Unit ini?", "Yes", "No"))
			{
				// Not awaited; ClearJanjiBayarUnit catches its own exceptions.
				ClearJanjiBayarUnit();
			}
		}
		catch
		{
		}
	}

	private async void ClearJanjiBayarUnit()
	{
		using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading...", (Action)null, "Cancel", show: true, null))
		{
			try
			{
				// Clearing is a save that sends the frame number with the four remaining
				// parameters empty.
				ResponseMain val = await WebService.PostApiLoad<ResponseMain>("SIMPANJANJIBAYARUNIT", new Dictionary<string, string>
				{
					{ "params[0]", nomorRangka },
					{ "params[1]", "" },
					{ "params[2]", "" },
					{ "params[3]", "" },
					{ "params[4]", "" }
				}, false);
				// Both the transport message and the response status must match, ignoring case.
				if (WebService.pesan.ToLower().Equals("success") && val.status.ToLower().Equals("true"))
				{
					await DisplayAlert("Success", "Success Clear Janji Bayar Unit", "Oke");
					// Refreshes the grid; the returned error flag is ignored.
					await LoadData(nomorRangka);
				}
				else
				{
					Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + val.pesan);
					await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
				}
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// Returns true on failure, either a non-success message or an exception, and then leaves the
	/// lists holding the previous rows.
	/// </summary>
	public async Task<bool> LoadData(string KodeNota)
	{
		bool adaErrorLoad = false;
		try
		{
			Global.ShowLog("Mulai Load History");
			ReportList val = await WebService.PostApiLoad<ReportList>("UNITDETAILMACHINGJANJIBAYAR", new Dictionary<string, string>
			{
				{ "params[0]", KodeNota }
			}, true);
			if (WebService.pesan.ToLower().Equals("success"))
			{
				if (listData.Count > 0)
				{
					listData.Clear();
				}
				if (ListMasterCustomer.Count > 0)
				{
					ListMasterCustomer.Clear();
				}
				Global.ShowLog("RePort : " + val.result.Count.ToString());
				if (val.result.Count > 0)
				{
					int num = 0;
					foreach (ReportList item in val.result)
					{
						// The first result row holds column titles, not data; with 4 results, 3
						// rows reach the grid.
						if (num == 0)
						{
							addHeader(item);
						}
						else
						{
							listData.Add(item);
							ListMasterCustomer.Add(item);
						}
						num++;
					}
				}
				// The empty-message view also shows when only the header row came back.
				messageView.IsVisible = listData.Count <= 0;
				footerGrid.ItemsSource = listData;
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

	public void addHeader(ReportList head)
	{
		headerData = head;
		string[] toArray = head.toArray;
		dataGridReport.clearColumnHeader();
		// Index i binds to property Column{i+1}, and hidden columns still use up their index. For
		// ["Kode","Nama","","Telp"], Kode is skipped, Nama binds Column2, and the blank title
		// stops the loop, so Telp is never added.
		for (int i = 0; i < toArray.Length; i++)
		{
			if (isHidenColumn(toArray[i]))
			{
				continue;
			}
			if (string.IsNullOrEmpty(toArray[i]) || string.IsNullOrWhiteSpace(toArray[i]))
			{
				break;
			}
			DataGridColumn dataGridColumn = new DataGridColumn
			{
				Text = (toArray[i] ?? ""),
				BindingName = "Column" + (i + 1)
			};
			// A phone-like header makes its cells clickable, with the column's own value set as
			// the cell ID.
			if (toArray[i].ToLower().Equals("notelpn") || toArray[i].ToLower().Contains("telp") || toArray[i].ToLower().Equals("telpn"))
			{
				dataGridColumn.type = TypeCell.TextClicked;
				dataGridColumn.BindingID = "Column" + (i + 1);
				dataGridColumn.Clicked += actionCallPhone_Clicked;
			}
			dataGridReport.AddHeader = dataGridColumn;
		}
		foreach (ModelUmum item in listAction)
		{
			if (item.IsSetting.Equals("0"))
			{
				string linkDetail = item.LinkDetail;
				dataGridReport.AddHeader = new DataGridColumn
				{
					Text = item.Keterangan,
					BindingName = linkDetail,
					width = 120.0,
					type = TypeCell.Button,
					Clicked = actionReportClick
				};
			}
		}
	}

	public bool isHidenColumn(string Column)
	{
		foreach (string item in listColumnHide)
		{
			if (item.ToLower().Equals(Column.ToLower()))
			{
				return true;
			}
		}
		return false;
	}

	private void actionCallPhone_Clicked(object sender, EventArgs e)
	{
		// The number to dial is read from the button's ClassId.
		string classId = ((Button)sender).ClassId;
		Global.ShowLog("Call : " + classId);
		StaticItems.CallNumber(classId, "");
	}

	private void actionClick(object sender, EventArgs e)
	{
		string classId = ((Button)sender).ClassId;
		Global.ShowLog("Data : " + classId);
	}

	private void actionReportClick(object sender, EventArgs e)
	{
		string classId = ((Button)sender).ClassId;
		Global.ShowLog("Data : " + classId);
	}
}
