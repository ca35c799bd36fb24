#pragma warning disable 1591
using Xamarin.Forms;

namespace TalsaVex.ReportData {
	
	
	public partial class PageFUCleansingUnit : global::Xamarin.Forms.ContentPage {
		
		private void __InitComponentRuntime() {
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(PageFUCleansingUnit));
			this.pLoading = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "pLoading");
			this.pCreateFU = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "pCreateFU");
			this.validTelpn = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::TalsaVex.CustomForm>(this, "validTelpn");
			this.stTelpn = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::TalsaVex.CustomForm>(this, "stTelpn");
			this.stCust = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::TalsaVex.CustomForm>(this, "stCust");
			this.buttonBackCreate = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::SuaveControls.MaterialForms.MaterialButton>(this, "buttonBackCreate");
			this.buttonNextCreate = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::SuaveControls.MaterialForms.MaterialButton>(this, "buttonNextCreate");
			this.pTerhubungFU = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "pTerhubungFU");
			this.stBooking = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::TalsaVex.CustomForm>(this, "stBooking");
			this.stTradeIn = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::TalsaVex.CustomForm>(this, "stTradeIn");
			this.stBeliUnit = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::TalsaVex.CustomForm>(this, "stBeliUnit");
			this.stTestDrive = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::TalsaVex.CustomForm>(this, "stTestDrive");
			this.stBookingOther = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::TalsaVex.CustomForm>(this, "stBookingOther");
			this.buttonBackTerhubung = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::SuaveControls.MaterialForms.MaterialButton>(this, "buttonBackTerhubung");
			this.buttonNextTerhubung = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::SuaveControls.MaterialForms.MaterialButton>(this, "buttonNextTerhubung");
			this.pReviewFU = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "pReviewFU");
			this.listVjawaban = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ListView>(this, "listVjawaban");
			this.buttonBackReview = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::SuaveControls.MaterialForms.MaterialButton>(this, "buttonBackReview");
			this.buttonNextReview = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::SuaveControls.MaterialForms.MaterialButton>(this, "buttonNextReview");
			this.pDetailFU = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.StackLayout>(this, "pDetailFU");
			this.listVDetail = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ListView>(this, "listVDetail");
			this.buttonBackData = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::SuaveControls.MaterialForms.MaterialButton>(this, "buttonBackData");
			this.buttonNextData = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::SuaveControls.MaterialForms.MaterialButton>(this, "buttonNextData");
		}
		
		private global::Xamarin.Forms.DataTemplate CreateActionItemTemplate() {
			return new global::Xamarin.Forms.DataTemplate(() => {
				var labelTitle = new global::Xamarin.Forms.Label {
					StyleId = "lblTitle",
					VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Start,
					TextColor = global::Xamarin.Forms.Color.Black
				};
				labelTitle.SetBinding(global::Xamarin.Forms.Label.TextProperty, "Keterangan");
				
				var labelData = new global::Xamarin.Forms.Label {
					StyleId = "lblData",
					FontAttributes = global::Xamarin.Forms.FontAttributes.Bold,
					VerticalTextAlignment = global::Xamarin.Forms.TextAlignment.Start,
					TextColor = global::Xamarin.Forms.Color.Gray
				};
				labelData.SetBinding(global::Xamarin.Forms.Label.TextProperty, "Data");
				
				var textStack = new global::Xamarin.Forms.StackLayout {
					Orientation = global::Xamarin.Forms.StackOrientation.Vertical
				};
				textStack.Children.Add(labelTitle);
				textStack.Children.Add(labelData);
				
				var buttonAction = new global::Xamarin.Forms.Button {
					StyleId = "btnAction",
					Text = "Start Action",
					HorizontalOptions = global::Xamarin.Forms.LayoutOptions.End,
					VerticalOptions = global::Xamarin.Forms.LayoutOptions.CenterAndExpand
				};
				buttonAction.SetBinding(global::Xamarin.Forms.Element.ClassIdProperty, "Kode");
				buttonAction.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty,
					new global::Xamarin.Forms.Binding("Data", converter: FindStaticResource("TextBooleanConverter") as global::Xamarin.Forms.IValueConverter));
				if (FindStaticResource("Primary") is global::Xamarin.Forms.Color primaryColor)
					buttonAction.BackgroundColor = primaryColor;
				if (FindStaticResource("WhiteColor") is global::Xamarin.Forms.Color whiteColor)
					buttonAction.TextColor = whiteColor;
				buttonAction.SetValue(global::Xamarin.Forms.Button.BorderRadiusProperty, 10);
				buttonAction.Clicked += ActionBtnList;
				
				var rowStack = new global::Xamarin.Forms.StackLayout {
					Padding = new global::Xamarin.Forms.Thickness(8, 2, 8, 2),
					Margin = new global::Xamarin.Forms.Thickness(1),
					Orientation = global::Xamarin.Forms.StackOrientation.Horizontal
				};
				rowStack.Children.Add(textStack);
				rowStack.Children.Add(buttonAction);
				
				return new global::Xamarin.Forms.ViewCell { View = rowStack };
			});
		}
		
		private object FindStaticResource(string key) {
			object value;
			if (this.Resources != null && this.Resources.TryGetValue(key, out value))
				return value;
			if (global::Xamarin.Forms.Application.Current != null && global::Xamarin.Forms.Application.Current.Resources != null
				&& global::Xamarin.Forms.Application.Current.Resources.TryGetValue(key, out value))
				return value;
			return null;
		}
	}
}
