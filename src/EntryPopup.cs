/*
 * Describes a text-entry popup: its title, message, prefilled text, button captions and whether a
 * date is shown. Show resolves a platform IEntryPopupLoader through DependencyService and passes
 * it this instance. OnPopupClosed raises PopupClosed with the entered text, the chosen button and
 * a date. It does nothing when no handler is attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace TalsaVex
{

    public class EntryPopupClosedArgs : EventArgs
    {
        public string Text { get; set; }
        public string Button { get; set; }
        public DateTime Tanggal { get; set; }

    }

    public class EntryPopup
    {
        public string Text { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public bool showTanggal { get; set; } = true;
        public List<string> Buttons { get; set; }

        public EntryPopup(string title, string text, params string[] buttons)
        {
            Title = title;
            Text = text;
            Buttons = buttons.ToList();
        }

        public EntryPopup(string title, string message, string text, params string[] buttons)
        {
            Title = title;
            Message = message;
            Text = text;
            Buttons = buttons.ToList();
        }

        /// <summary>
        /// Forwards to the first constructor with the buttons "OK" and "Cancel", so Message stays
        /// null.
        /// </summary>
        public EntryPopup(string title, string text) : this(title, text, new string[] { "OK", "Cancel" })
        {
        }

        public event EventHandler<EntryPopupClosedArgs> PopupClosed;
        public void OnPopupClosed(EntryPopupClosedArgs e)
        {
            PopupClosed?.Invoke(this, e);
        }

        public void Show()
        {
            DependencyService.Get<IEntryPopupLoader>().ShowPopup(this);
        }
    }
}
