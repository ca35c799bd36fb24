/*
 * Builds one header cell for a data grid: a horizontal row with a sort image, the column title and
 * a filter image. A tap on the row sends "sorting#<kodeItem>#<BindingName>" through actionClick,
 * and a tap on the filter image sends "filter#..." in the same form, so the receiver can tell
 * which column and which action was chosen. SortIcon changes the sort image later by index.
 * DataGridColumn holds the column settings that the header reads, and its inArray checks a value
 * against the column's filter list. TypeCell holds the numeric codes used for DataGridColumn.type.
 */
using System;
using System.IO;
using Xamarin.Forms;

namespace TalsaVex.Utils
{
    public class BtnFilterSort : ContentView
    {
        /// <summary>
        /// Supplies the label text and the BindingName that goes last in every command string.
        /// </summary>
        DataGridColumn column;

        Image btn_filter;
        Image btn_sorting;

        /// <summary>
        /// Assigned by the owner after construction and read at tap time; while it is null, taps do
        /// nothing. Execute receives the whole '#'-separated string as its parameter.
        /// </summary>
        public Command actionClick;

        /// <summary>
        /// The decimal text of the constructor's kd argument, e.g. kd = 3 gives "3" and a sort tap
        /// sends "sorting#3#Name" for BindingName "Name". It is also the title label's ClassId.
        /// </summary>
        public string kodeItem = "";
        /// <summary>
        /// Base64 image data chosen by SortIcon; the array has three entries, so valid indexes are
        /// 0 to 2.
        /// </summary>
        public string[] iconSort = new string[] {
            "",
            "iVBORw0KGgoAAAANSUhEUgAAAGAAAABgCAQAAABIkb+zAAAA+klEQVR42u3RSQ7CMBAFUdZOzshVcjJm7lVsWAAKzoRwt1RvbbV+ybudJEmSJEmSJEmS0mBP+cmdwr7F/AE4bE+gcACGFvMBjtsSKByfl4YW8zcmvMz/Z8LbfIDTugQKp49LQ4v5KxNG5v8nYTRgccKX+Q3/AM50sy90nJvN357QfH4l4TKdQMel+fz1CWHmr0sINb+ScB1PoOMaav6yhJDzKwk3+rdXPbeQ8+clhJ4/nRB+fiXhTk/PPfz8akKO+ZWELPMXJESdPzMh8vwZCdHnTyRkmF9JyDL/S0Km+SMJ2eZ/JGSc/5KQdf4zIfN8SZIkSZIkSZIU0gPQ3AKVOIhG/wAAAABJRU5ErkJggg==",
            "iVBORw0KGgoAAAANSUhEUgAAAGAAAABgCAQAAABIkb+zAAAA8klEQVR42u3VSQ6EMAwF0awhZ+QqnIyZe7k3WbRozNiSbaneGqFfQiQpAQAAAAAAAAAA/JW00saeLyJhE8r8qAlf8yMmbOZHS9iZHylBmR8l4WB+hIST+d4TLsz3nHBxvtcEZf4qa4gEdX6WHCBBmb9ITiklybK4Tjie7z7hfL7rBGX+LPXPk7XM7hKuz3eZoMyf9ueXhMlNwv35rhKezXeToMwfz+eXhNE04d188wRl/iDVrbdUMhgl7AbcnH+QYPINHsxXEkz+gv7Z/JLQW59DL+ZvEkxugu7d/JLQWd3Fzfv5JaFJAAAAAAAAAAAACOMDq6IClVYUyO0AAAAASUVORK5CYII="
        };
        /// <summary>
        /// Base64 image data for the filter image; the constructor uses only index 0.
        /// </summary>
        public string[] iconFilter = new string[]{
            "iVBORw0KGgoAAAANSUhEUgAAAGAAAABgCAQAAABIkb+zAAACc0lEQVR4Ae3BS4iNYRzH8d85btOUwSlRxy0byS2XYikLsVHKBkUNsraRIrcFK6UmKZflWKJcoiQpU8RCiVAnwmQyREyHzPFlYaH/Y+Yx3vec9794Ph8lSZIkSZIkSZIMjcmc4i2t1ssJKsqODp5TlEe0KysOU6Q9yooeinRDWdFDkW4oKw5SpN3KivG8oChPaVd2LKNOEb6wQPlgO6EdyhE7CG1SfjiL9ZXlygkr+IrVpTzRxgOsV0xRDpjKa6w7jFG+mMV7rFuMVkaM4TZWH1Xlj7U0sI4rI7qwBlmp5uAAoc3KgK2EdqtZKHMVa4BF+k8spY51npKahwo1rBoV/Qcm8xLrKR1qLpZQx7pGWSPEKG5ifWG+mo9OQkc0QhwjtEmtwWmsH6zXCLCRUJdahTbuY31irv4RixjA6mGsWoeZ9GM9oUP/gAo1rD6mqbVYQwPrAiVFUOY61iCr1HrsJ7RXERwltEdFoMwVrAZrNQw28APrIiUVg0nUsD4wW0NgHp+xnjNBxWExdayHtOsvmMgzrAEWqlh0EjqnAGUuEdqi4nGa0C4ZHCJ0Uh7Qxn2s76zUH1hHA+su4+QDs+jH6mO6fmMOH7HeMUN+sIYG1j3G6RfG8xhrkNXyhQOEzkiUOE9on7yhzFVCO9lL6DIl+UOFGtY3Glg1JsknllAnps5i+cU2YjrlGxHyjgh5R4S8I0LeESHviJB3RMg7IuQdEfKOCHlHhLwjQt4RIe+IkHdEyDsi5B0R8o4IeUeEvCNC3hEh74iQd0TIOyLkHW8Yzht5RzfD6ZZ3VOlnKP1U5R9VuunF6qWbqpIkSZIkSZIkSXLzE3kKAgxE0xlEAAAAAElFTkSuQmCC",
            "iVBORw0KGgoAAAANSUhEUgAAAGAAAABgCAQAAABIkb+zAAABs0lEQVR42u2aO0oDUQBFr4IfBCMJWEU0C1Ah4gLEQnQLFhbRNUgKUXELIoJiOa1YqJWtAUE7GwkEmwTF2EXSRK4LkEw+834D96zgnGLmvscMIIQQQgghhBBd4Swv+EHXNHjGnAn9DKv0xSunkgec0Cfl5AEVrwEPCuCx14D95AHTfPem/2bgIQa4yrYX/RaXTC3BnpeAbZNjduVc/9TsGk/yxan+I8dMHygK/Ham/8m8jTPRFn+d6He4ZutYd5SSd3/XgFHeW9e/5gjswRxrlqcrA7twxeKstbgI+7CUiumKTbhMwXT1mLVn4/oVjsMdXGDT8HTNwS3cNDhrHa7DPTw0FlCGDzjKOyP6N1anKzYha2DWqpyBP1hMOGs/XIZfEs7aDvyTYNbOA9BPMGtPnAgiAGBhiFn74nwg+sAQs9bhRkD6wMC3tYPA9Ae8rd16m67YhH5vazVmA9QH+ryttVkMVB8AuNszoBSwPgD08g9cXwEKUIACFKAABShAAQpQgAIUoAAFKEABwwbUY/3r4QdEsQFR+AH5mI8dTSu/kllIiNj4J99glAp9IYQQQgghRGr4A6flxIWdcRStAAAAAElFTkSuQmCC"};

        public BtnFilterSort(DataGridColumn columnX = null, int kd = 0)
        {

            column = columnX;

            kodeItem = kd.ToString() ?? "";

            // Has no Source until SortIcon is called.
            btn_sorting = new Image
            {
                HeightRequest = 24,
                WidthRequest = 24,
                HorizontalOptions = LayoutOptions.Start,
            };

            Label col = new Label
            {
                Text = column.Text,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(10, 0, 10, 0),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment= TextAlignment.Center,
                ClassId = kodeItem
            };

            btn_filter = new Image
            {
                HeightRequest = 24,
                WidthRequest = 24,
                HorizontalOptions = LayoutOptions.End,
                Source = ImageSource.FromStream(() =>
                {
                    return new MemoryStream(Convert.FromBase64String(iconFilter[0]));
                }),
            };


            // Children are added in display order: sort image at the start, title filling the
            // middle, filter image at the end.
            StackLayout stackX = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Margin = new Thickness(0, 0, 5, 0),
            };

            stackX.Children.Add(btn_sorting);
            stackX.Children.Add(col);
            stackX.Children.Add(btn_filter);

            TapGestureRecognizer tapSort = new TapGestureRecognizer();
            // Attached to the whole row, so a tap on the title or the sort image sends the sorting
            // command.
            tapSort.Tapped += (s, e) =>
            {
                if (actionClick != null)
                {
                    actionClick.Execute("sorting#" + kodeItem + "#" + column.BindingName);
                }
            };

            stackX.GestureRecognizers.Add(tapSort);

            TapGestureRecognizer tapFilter = new TapGestureRecognizer();
            // Attached only to the filter image.
            tapFilter.Tapped += (s, e) =>
            {
                if (actionClick != null)
                {
                    actionClick.Execute("filter#" + kodeItem + "#" + column.BindingName);
                }
            };

            btn_filter.GestureRecognizers.Add(tapFilter);



            Content = stackX;
        }

        /// <summary>
        /// The index is read inside the stream factory, not here. So an index outside 0 to 2 fails
        /// only when the image source is loaded, not when SortIcon is called.
        /// </summary>
        public void SortIcon(int icon = 0)
        {
            btn_sorting.Source = ImageSource.FromStream(() =>
            {
                return new MemoryStream(Convert.FromBase64String(iconSort[icon]));
            });
        }
    }


    /// <summary>
    /// Plain settings for one grid column; nothing here updates the UI when a property changes.
    /// </summary>
    public class DataGridColumn
    {
        public string Text { get; set; }
        public string BindingName { get; set; } //bindable name
        public string BindingID { get; set; }   //bindable id

        public bool isPhone { get; set; }

        /*
         * 1: Text
         * 2: Button
         * 3:Text Clicked
         **/
        public int type { get; set; } = TypeCell.Text;
        /// <summary>
        /// A plain number converts to a GridLength of that many units, so the default width is 200.
        /// </summary>
        public GridLength width { get; set; } = 200;
        public int SortType { get; set; } = 0;
        public bool ActionFilter { get; set; }
        public bool useSeparator { get; set; }
        public bool useHeaderID = false;

        /// <summary>
        /// Values matched by inArray. It starts empty, so inArray returns false until entries are
        /// added.
        /// </summary>
        public System.Collections.Generic.List<string> listFilter { get; set; } = new System.Collections.Generic.List<string>();

        public EventHandler Clicked;

        /// <summary>
        /// Compares the trimmed, upper-cased forms of each entry and data, so " abc" matches "ABC
        /// ", and stops at the first match. Any exception ends the search, is swallowed and gives
        /// false. For example, a null data, or a null entry reached before a match, throws a
        /// NullReferenceException, so the result is false.
        /// </summary>
        public bool inArray(string data)
        {
            bool result = false;

            try
            {
                foreach (string d in listFilter)
                {
                    if (d.ToUpper().Trim().Equals(data.ToUpper().Trim()))
                    {
                        result = true;
                        break;
                    }
                }
            }
            catch (Exception)
            {

            }

            return result;
        }
    }

    /// <summary>
    /// Codes 1 to 3 match the list in the comment on DataGridColumn.type; Text is that property's
    /// default.
    /// </summary>
    public class TypeCell
    {

        public const int Text = 1;
        public const int Button = 2;
        public const int TextClicked = 3;




    }
}
