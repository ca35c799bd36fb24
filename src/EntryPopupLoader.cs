/*
 * Shows an Android alert dialog that collects a date and a text entry and hands both to the
 * EntryPopup through OnPopupClosed. The assembly attribute registers the class with the
 * Xamarin.Forms DependencyService, so shared code reaches it through IEntryPopupLoader. ShowPopup
 * builds the dialog and stores its two EditText views in fields. When the date field gains focus,
 * a second dialog opens from ShowDate, and its SET button writes the picked date back into that
 * stored field. ShowDate therefore needs ShowPopup to have run first, and the fields always refer
 * to the most recently built popup.
 */
using System;
using Xamarin.Forms;
using Android.App;
using Android.Content;
using Android.Widget;
using Android.Runtime;
using Android.OS;
using Android.Views;

[assembly: Dependency(typeof(TalsaVex.EntryPopupLoader))]

namespace TalsaVex
{
    public class EntryPopupLoader : IEntryPopupLoader
    {
        /// <summary>
        /// Shared state: ShowPopup creates these views, and later the focus handler and ShowDate
        /// read and write them while the dialog is open.
        /// </summary>
        EditText edit,editDate;

        public void ShowPopup(EntryPopup popup)
        {
            var context = Forms.Context;
            // Seeds the date field, so the callback receives today's date unless the user picks
            // another one. That also holds when showTanggal hides the date field.
            var dt = DateTime.Now;

            AlertDialog.Builder alert = new AlertDialog.Builder(context);
            edit = new EditText(context)
            {
                Text = popup.Text,
                Hint= "Keterangan"
            };
            editDate = new EditText(context)
            {
                Text = dt.ToString("yyyy-MM-dd"),
                Hint = "Select Date"
            };
            editDate.FocusChange += EditDate_FocusChange;

            LinearLayout layout = new LinearLayout(context)
            {
                Orientation = Orientation.Vertical
            };
            // Margins on Android layout params are in pixels, so this 10-unit side inset does not
            // scale with screen density.
            var p1 = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            {
                LeftMargin = 10,
                RightMargin = 10
            };
            var p2 = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            {
                LeftMargin = 10,
                RightMargin = 10
            };
            editDate.LayoutParameters = p1;
            edit.LayoutParameters = p2;
            layout.AddView(editDate);
            layout.AddView(edit);
            // With the date hidden, the text field takes the initial focus instead.
            if (!popup.showTanggal)
            {
                editDate.Visibility = Android.Views.ViewStates.Gone;
                edit.RequestFocus();
            }
            alert.SetView(layout as Android.Views.View);
            alert.SetTitle(popup.Title);
            alert.SetMessage(popup.Message);
            // Both buttons send the current text and the parsed date. If the date text does not
            // parse, DateTime.Parse throws and the catch drops it, so OnPopupClosed is not called
            // for that press.
            alert.SetPositiveButton("OK", (senderAlert, args) =>
            {
                try
                {
                    popup.OnPopupClosed(new EntryPopupClosedArgs
                    {
                        Button = "OK",
                        Text = edit.Text,
                        Tanggal=DateTime.Parse(editDate.Text)
                    });
                }
                catch
                {

                }
            });
            // Same payload as OK, so the receiver has to check Button to tell a cancel from a
            // confirm.
            alert.SetNegativeButton("Cancel", (senderAlert, args) =>
            {
                try
                {
                    popup.OnPopupClosed(new EntryPopupClosedArgs
                    {
                        Button = "Cancel",
                        Text = edit.Text,
                        Tanggal = DateTime.Parse(editDate.Text)
                    });
                }
                catch
                {

                }
            });
            alert.Show();
        }

        private void EditDate_FocusChange(object sender, Android.Views.View.FocusChangeEventArgs e)
        {
            // Only gaining focus opens the picker. Moving focus to the text field right after
            // leaves the date field unfocused again, so the next tap on it raises FocusChange and
            // reopens the picker.
            if (e.HasFocus)
            {
                ShowDate();
                edit.RequestFocus();
            }
        }
        public void ShowDate()
        {
            var context = Forms.Context;
            var dt = DateTime.Now;

            AlertDialog.Builder alert = new AlertDialog.Builder(context);
            
            // The picker starts at today, not at the date already in the field.
            var datePic = new Android.Widget.DatePicker(context)
            {
                DateTime=dt
            };
            LinearLayout layout = new LinearLayout(context)
            {
                Orientation = Orientation.Vertical
            };
            var p1 = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent)
            {
                LeftMargin = 10,
                RightMargin = 10
            };
            layout.AddView(datePic);
            alert.SetView(layout as Android.Views.View);
            alert.SetPositiveButton("SET", (senderAlert, args) =>
            {
                // Writes the same yyyy-MM-dd format the field starts with, which the popup's
                // buttons read back with DateTime.Parse. Cancel leaves the field as it was.
                editDate.Text = datePic.DateTime.ToString("yyyy-MM-dd");
            });
            alert.SetNegativeButton("Cancel", (senderAlert, args) =>
            {
            });
            alert.Show();
        }
    }
}
