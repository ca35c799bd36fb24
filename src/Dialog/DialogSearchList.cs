/*
 * Shows a popup list of DataPopup items, filters it by the search bar text, and reports the chosen
 * item through CallbackEvent before taking itself off the popup stack. The list constructor picks
 * a one-line or two-line cell template depending on whether any item carries a Detail.
 * isClosedDialog is cleared on construction and set again by CloseDialog, by the back button, and
 * by a background click that the base page accepts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using TalsaVex.Utils;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.Dialog;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class DialogSearchList : PopupPage
{
	/// <summary>
	/// Single-line row used when no item has a Detail; the label shows each item's Value.
	/// </summary>
	private class CustomView : ViewCell
	{
		public CustomView()
		{
			Label label = new Label();
			label.SetBinding(Label.TextProperty, new Binding("Value", BindingMode.Default, null, null, null, null));
			label.TextColor = Color.FromHex("#2E2E2E");
			label.FontSize = 14.0;
			label.VerticalTextAlignment = TextAlignment.Center;
			label.BackgroundColor = Color.White;
			base.View = label;
		}
	}

	/// <summary>
	/// Two-line row: Value above Detail in smaller grey text, which is why the constructor turns on
	/// uneven row heights for it.
	/// </summary>
	private class CustomViewDetail : ViewCell
	{
		public CustomViewDetail()
		{
			Label label = new Label
			{
				TextColor = Color.FromHex("#2E2E2E"),
				FontSize = 14.0,
				VerticalTextAlignment = TextAlignment.Center,
				BackgroundColor = Color.White
			};
			label.SetBinding(Label.TextProperty, new Binding("Value", BindingMode.Default, null, null, null, null));
			Label detailLabel = new Label
			{
				TextColor = Color.FromHex("#AAAAAA"),
				FontSize = 12.0,
				VerticalTextAlignment = TextAlignment.Center,
				BackgroundColor = Color.White
			};
			detailLabel.SetBinding(Label.TextProperty, new Binding("Detail", BindingMode.Default, null, null, null, null));
			StackLayout layout = new StackLayout();
			layout.Padding = new Thickness(10.0, 5.0, 10.0, 5.0);
			layout.Spacing = 3.0;
			layout.BackgroundColor = Color.White;
			layout.HorizontalOptions = LayoutOptions.FillAndExpand;
			layout.VerticalOptions = LayoutOptions.Start;
			layout.Children.Add(label);
			layout.Children.Add(detailLabel);
			base.View = layout;
		}
	}

	/// <summary>
	/// Decided once by ShowDetail in the list constructor and only used there to choose the row
	/// template.
	/// </summary>
	private bool isUseDetail;

	/// <summary>
	/// The unfiltered items; SearchPopup falls back to it when the search text is cleared. It stays
	/// null with the parameterless constructor, so typing in the search bar then does nothing.
	/// </summary>
	private List<DataPopup> dataList;

	/// <summary>
	/// With no subscriber, picking an item neither reports it nor closes the dialog.
	/// </summary>
	public event EventHandler<DataPopup> CallbackEvent;

	public bool isClosedDialog = true;

	public string TitleView
	{
		get
		{
			return labelBarPopup.Text;
		}
		set
		{
			// Prefixes the value, so "City" gives "Select Your City" and "Search Your City"; the
			// getter returns the full label text, not the value that was set.
			labelBarPopup.Text = "Select Your " + value;
			SearchBarPopup.Placeholder = "Search Your " + value;
		}
	}

	public string TitleData
	{
		get
		{
			return labelBarPopup.Text;
		}
		set
		{
			// Uses the text as given for both the title and the search placeholder.
			labelBarPopup.Text = value;
			SearchBarPopup.Placeholder = value;
		}
	}

	public bool ShowSearch
	{
		get
		{
			return SearchBarPopup.IsVisible;
		}
		set
		{
			SearchBarPopup.IsVisible = value;
		}
	}

	public DialogSearchList()
	{
		InitializeComponent();
		SearchBarPopup.TextChanged += SearchPopup;
		isClosedDialog = false;
	}

	public DialogSearchList(List<DataPopup> data)
	{
		InitializeComponent();
		SearchBarPopup.TextChanged += SearchPopup;
		isClosedDialog = false;
		dataList = data;
		// Must follow the dataList assignment because ShowDetail reads that field.
		isUseDetail = ShowDetail();
		if (isUseDetail)
		{
			listViewPopup.HasUnevenRows = true;
			listViewPopup.ItemTemplate = new DataTemplate(typeof(CustomViewDetail));
		}
		else
		{
			listViewPopup.ItemTemplate = new DataTemplate(typeof(CustomView));
		}
		listViewPopup.ItemsSource = (IEnumerable)dataList;
		listViewPopup.ItemSelected += ListViewPopup_ItemSelected;
		btnCloseDialog.IsVisible = true;
		btnCloseDialog.Source = Icon64.getIcon(Icon64.Cross);
		TapGestureRecognizer tapGesture = new TapGestureRecognizer();
		tapGesture.Tapped += ActionClose_Tapped;
		btnCloseDialog.GestureRecognizers.Add(tapGesture);
	}

	/// <summary>
	/// Rebuilds the shown items on every keystroke from dataList, so deleting characters widens the
	/// results again.
	/// </summary>
	private void SearchPopup(object sender, TextChangedEventArgs e)
	{
		if (dataList == null)
		{
			return;
		}
		if (SearchBarPopup.Text != null && SearchBarPopup.Text != "")
		{
			List<DataPopup> list = new List<DataPopup>();
			for (int i = 0; i < dataList.Count; i++)
			{
				list.Add(dataList[i]);
			}
			// Case-insensitive substring match on Value: "pp" keeps "Apple" and drops "Pear". The
			// copy above means the stored list is never filtered in place.
			list = list.FindAll((DataPopup car) => car.Value.ToLower().Contains(SearchBarPopup.Text.ToLower()));
			listViewPopup.ItemsSource = (IEnumerable)list;
		}
		else
		{
			listViewPopup.ItemsSource = (IEnumerable)dataList;
		}
	}

	/// <summary>
	/// Stops at the first item whose Detail passes StaticItems.CekNotEmpty; an empty list gives
	/// false, and a null list throws inside the try and also gives false.
	/// </summary>
	public bool ShowDetail()
	{
		bool result = false;
		try
		{
			foreach (DataPopup item in dataList)
			{
				if (StaticItems.CekNotEmpty(item.Detail))
				{
					result = true;
					break;
				}
			}
		}
		catch
		{
		}
		return result;
	}

	private void InvokeCallback()
	{
		// Passes the list's current selection, which may be null.
		this.CallbackEvent?.Invoke(this, (DataPopup)listViewPopup.SelectedItem);
	}

	/// <summary>
	/// Reports the item, then closes. An exception from a subscriber is swallowed, and CloseDialog
	/// is then skipped, so the dialog stays open.
	/// </summary>
	private void ListViewPopup_ItemSelected(object sender, SelectedItemChangedEventArgs e)
	{
		try
		{
			if (e.SelectedItem != null && this.CallbackEvent != null)
			{
				DataPopup selected = (DataPopup)e.SelectedItem;
				this.CallbackEvent(this, selected);
				CloseDialog();
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// Works like the selection handler but has no exception handling.
	/// </summary>
	private async void OnItemTapped(object sender, ItemTappedEventArgs e)
	{
		if (e.Item != null && this.CallbackEvent != null)
		{
			this.CallbackEvent(this, (DataPopup)e.Item);
			CloseDialog();
		}
	}

	private void ActionClose_Tapped(object sender, EventArgs e)
	{
		CloseDialog();
	}

	private void BtnCancel_Clicked(object sender, EventArgs e)
	{
		CloseDialog();
	}

	protected override void OnAppearing()
	{
		base.OnAppearing();
	}

	protected override void OnDisappearing()
	{
		base.OnDisappearing();
	}

	protected override void OnAppearingAnimationBegin()
	{
		base.OnAppearingAnimationBegin();
	}

	protected override void OnAppearingAnimationEnd()
	{
		base.OnAppearingAnimationEnd();
	}

	protected override void OnDisappearingAnimationBegin()
	{
		base.OnDisappearingAnimationBegin();
	}

	protected override void OnDisappearingAnimationEnd()
	{
		base.OnDisappearingAnimationEnd();
	}

	protected override Task OnAppearingAnimationBeginAsync()
	{
		return base.OnAppearingAnimationBeginAsync();
	}

	protected override Task OnAppearingAnimationEndAsync()
	{
		return base.OnAppearingAnimationEndAsync();
	}

	protected override Task OnDisappearingAnimationBeginAsync()
	{
		return base.OnDisappearingAnimationBeginAsync();
	}

	protected override Task OnDisappearingAnimationEndAsync()
	{
		return base.OnDisappearingAnimationEndAsync();
	}

	protected override bool OnBackButtonPressed()
	{
		// Returning false leaves the back press to default handling; the flag only records the
		// close.
		isClosedDialog = true;
		return false;
	}

	protected override bool OnBackgroundClicked()
	{
		// The base result tells whether a background click dismisses the popup, so the flag is set
		// only in that case.
		bool result = base.OnBackgroundClicked();
		if (result)
		{
			isClosedDialog = true;
		}
		return result;
	}

	public async void CloseDialog()
	{
		try
		{
			// Set before removal, so the flag reads closed even if RemovePageAsync fails; that
			// failure is swallowed, and callers of this async void method cannot await it.
			isClosedDialog = true;
			await PopupNavigation.Instance.RemovePageAsync(this, true);
		}
		catch
		{
		}
	}
}
