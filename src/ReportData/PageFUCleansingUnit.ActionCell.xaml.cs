/*
 * Builds the list cell for this page's rows. Each cell has two bound text labels stacked on the
 * left and an action button on the right. The button's visibility follows the row's Data through a
 * converter, and clicking it calls ActionBtnList. Colours and the converter are looked up by key,
 * first in the page's resources and then in the application's.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static SQLite.SQLite3;
using TalsaVex.Models;
using Acr.UserDialogs;

namespace TalsaVex.ReportData
{
	public partial class PageFUCleansingUnit : ContentPage
	{
		private ViewCell CreateActionCell()
		{
			var lblTitle = new Xamarin.Forms.Label
			{
				VerticalTextAlignment = TextAlignment.Start,
				TextColor = Color.Black
			};
			lblTitle.SetBinding(Xamarin.Forms.Label.TextProperty, "Keterangan");

			var lblData = new Xamarin.Forms.Label
			{
				FontAttributes = FontAttributes.Bold,
				VerticalTextAlignment = TextAlignment.Start,
				TextColor = Color.Black
			};
			lblData.SetBinding(Xamarin.Forms.Label.TextProperty, "Data");

			var textLayout = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};
			textLayout.Children.Add(lblTitle);
			textLayout.Children.Add(lblData);

			var btnActionX = new Xamarin.Forms.Button
			{
				Text = "Start Action",
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				BackgroundColor = (Color)FindResource("Primary"),
				TextColor = (Color)FindResource("WhiteColor"),
				BorderRadius = 10
			};
			// Each cell binds to its own item, so the shared ActionBtnList handler gets a sender
			// whose ClassId holds that row's Kode.
			btnActionX.SetBinding(Element.ClassIdProperty, "Kode");
			// Data drives both lblData's text and, via the TextBooleanConverter resource, whether
			// the button shows.
			btnActionX.SetBinding(VisualElement.IsVisibleProperty,
				new Binding("Data", converter: (IValueConverter)FindResource("TextBooleanConverter")));
			btnActionX.Clicked += ActionBtnList;

			var rowLayout = new StackLayout
			{
				Padding = new Thickness(8, 2, 8, 2),
				Margin = new Thickness(1),
				Orientation = StackOrientation.Horizontal
			};
			rowLayout.Children.Add(textLayout);
			rowLayout.Children.Add(btnActionX);

			return new ViewCell { View = rowLayout };
		}

		private object FindResource(string key)
		{
			// The page dictionary is checked first, so a page-level key overrides an application
			// key of the same name.
			if (Resources != null && Resources.TryGetValue(key, out object value))
				return value;
			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;
			// Neither dictionary has the key, so null is returned.
			return null;
		}
	}
}
