// Stand-in for SuaveControls.MaterialForms (MaterialButton, MaterialEntry, MaterialDatePicker,
// MaterialPicker): plain Xamarin.Forms views with the material properties the app sets.
using System;
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;

namespace SuaveControls.MaterialForms
{
    public class MaterialButton : Button
    {
        public static readonly BindableProperty ElevationProperty =
            BindableProperty.Create(nameof(Elevation), typeof(float), typeof(MaterialButton), 4f);

        public float Elevation
        {
            get => (float)GetValue(ElevationProperty);
            set => SetValue(ElevationProperty, value);
        }
    }

    public class MaterialEntry : Entry
    {
        public static readonly BindableProperty AccentColorProperty =
            BindableProperty.Create(nameof(AccentColor), typeof(Color), typeof(MaterialEntry), Color.Accent);

        public Color AccentColor
        {
            get => (Color)GetValue(AccentColorProperty);
            set => SetValue(AccentColorProperty, value);
        }
    }

    /// <summary>A date picker whose Date stays null until a date is picked or set.</summary>
    public class MaterialDatePicker : ContentView
    {
        public static readonly BindableProperty DateProperty =
            BindableProperty.Create(nameof(Date), typeof(DateTime?), typeof(MaterialDatePicker), null, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((MaterialDatePicker)b).picker.Date = (DateTime?)n ?? DateTime.Today);
        public static readonly BindableProperty PlaceholderProperty =
            BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(MaterialDatePicker), null);
        public static readonly BindableProperty AccentColorProperty =
            BindableProperty.Create(nameof(AccentColor), typeof(Color), typeof(MaterialDatePicker), Color.Accent);
        public static readonly BindableProperty CustomDateFormatProperty =
            BindableProperty.Create(nameof(CustomDateFormat), typeof(string), typeof(MaterialDatePicker), "d",
                propertyChanged: (b, o, n) => ((MaterialDatePicker)b).picker.Format = (string)n);
        public static readonly BindableProperty KeyboardProperty =
            BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(MaterialDatePicker), Keyboard.Default);

        readonly DatePicker picker = new DatePicker();

        public MaterialDatePicker()
        {
            picker.DateSelected += (s, e) => Date = e.NewDate;
            Content = picker;
        }

        public DateTime? Date
        {
            get => (DateTime?)GetValue(DateProperty);
            set => SetValue(DateProperty, value);
        }

        public string Placeholder
        {
            get => (string)GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }

        public Color AccentColor
        {
            get => (Color)GetValue(AccentColorProperty);
            set => SetValue(AccentColorProperty, value);
        }

        public string CustomDateFormat
        {
            get => (string)GetValue(CustomDateFormatProperty);
            set => SetValue(CustomDateFormatProperty, value);
        }

        public Keyboard Keyboard
        {
            get => (Keyboard)GetValue(KeyboardProperty);
            set => SetValue(KeyboardProperty, value);
        }
    }

    /// <summary>A picker whose whole item list is assigned at once.</summary>
    public class MaterialPicker : ContentView
    {
        public static readonly BindableProperty ItemsProperty =
            BindableProperty.Create(nameof(Items), typeof(IList<string>), typeof(MaterialPicker), null,
                propertyChanged: (b, o, n) => ((MaterialPicker)b).picker.ItemsSource = (IList)n);
        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(MaterialPicker), null, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((MaterialPicker)b).picker.SelectedItem = n);
        public static readonly BindableProperty PlaceholderProperty =
            BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(MaterialPicker), null,
                propertyChanged: (b, o, n) => ((MaterialPicker)b).picker.Title = (string)n);
        public static readonly BindableProperty AccentColorProperty =
            BindableProperty.Create(nameof(AccentColor), typeof(Color), typeof(MaterialPicker), Color.Accent);

        readonly Picker picker = new Picker();

        public MaterialPicker()
        {
            picker.SelectedIndexChanged += (s, e) => SelectedItem = picker.SelectedItem;
            Content = picker;
        }

        public IList<string> Items
        {
            get => (IList<string>)GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        public string Placeholder
        {
            get => (string)GetValue(PlaceholderProperty);
            set => SetValue(PlaceholderProperty, value);
        }

        public Color AccentColor
        {
            get => (Color)GetValue(AccentColorProperty);
            set => SetValue(AccentColorProperty, value);
        }
    }
}
