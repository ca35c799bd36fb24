/*
 * Extends the Xamarin.Forms ScrollView with two boolean bindable properties, both defaulting to
 * false and binding two-way by default, so a bound view model both sets them and receives values
 * written back by the control.
 */
using Xamarin.Forms;

namespace TalsaVex
{
    public class ScrollViewModif:ScrollView
    {
        /// <summary>
        /// The name string matches the SetScrollEnabled wrapper below, which keeps the registered
        /// property and the wrapper paired.
        /// </summary>
        public static readonly BindableProperty SetScrollEnabledProperty =
            BindableProperty.Create(
                propertyName: "SetScrollEnabled",
                returnType: typeof(bool),
                declaringType: typeof(ScrollViewModif), defaultValue: false, BindingMode.TwoWay);

      


        public static readonly BindableProperty ScrollingEnabledProperty =
     BindableProperty.Create(
         propertyName: "ScrollingEnabled",
         returnType: typeof(bool),
         declaringType: typeof(ScrollViewModif), defaultValue: false, BindingMode.TwoWay);

        /// <summary>
        /// Reads and writes go through GetValue/SetValue, so bound sources see changes.
        /// </summary>
        public bool SetScrollEnabled
        {
            get { return (bool)GetValue(SetScrollEnabledProperty); }
            set
            {
                SetValue(SetScrollEnabledProperty, value);

            }

        }
        public bool ScrollingEnabled
        {
            get { return (bool)GetValue(ScrollingEnabledProperty); }
            set
            {
                SetValue(ScrollingEnabledProperty, value);

            }

        }
    }


}
