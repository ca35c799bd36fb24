// The user's touches the tests share: walking the element tree, finding and pressing a button,
// tapping a view, picking a row of the search list popup, focusing an entry, searching a list
// page, pressing a toolbar item, and waiting for the app. Those taking the Phone act on its main
// loop and wait there; the others are called on the main loop (inside phone.Do or phone.Get).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using TalsaVex.Dialog;
using Xamarin.Forms;
using Xunit;

namespace TalsaVex.Tests
{
    public static class Touch
    {
        /// <summary>The element and everything under it (its logical children), parents first.</summary>
        public static IEnumerable<Element> Walk(Element e) => new[] { e }.Concat(((IElementController)e).LogicalChildren.SelectMany(Walk));

        /// <summary>The views of type T under root, gathered on the main loop (pages built in code
        /// have no x:Name to look them up by).</summary>
        public static List<T> Views<T>(Phone phone, Element root) => phone.Get(() => Walk(root).OfType<T>().ToList());

        /// <summary>The first element under root that matches.</summary>
        public static T Find<T>(Phone phone, Element root, Func<T, bool> match) where T : Element => phone.Get(() => Walk(root).OfType<T>().First(match));

        /// <summary>Presses the first button under root that matches.</summary>
        public static void Click(Phone phone, Element root, Func<Button, bool> match) => phone.Do(() => Walk(root).OfType<Button>().First(match).SendClicked());

        public static void Click(Phone phone, Element root, string text) => Click(phone, root, b => b.Text == text);

        /// <summary>Taps a view the way a finger does: the first tap gesture on it or under it.</summary>
        public static void Tap(View view)
        {
            var target = Walk(view).OfType<View>().First(v => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any());
            target.GestureRecognizers.OfType<TapGestureRecognizer>().First().SendTapped(target);
        }

        public static void Tap(Phone phone, View view) => phone.Do(() => Tap(view));

        /// <summary>Picks the row showing value in the DialogSearchList on screen.</summary>
        public static void Pick(Phone phone, string value) => Pick(phone, d => d.Value == value);

        public static void Pick(Phone phone, Func<DataPopup, bool> match)
        {
            var popup = phone.Shown<DialogSearchList>();
            phone.Do(() =>
            {
                var list = popup.FindByName<ListView>("listViewPopup");
                list.SelectedItem = ((IEnumerable<DataPopup>)list.ItemsSource).First(match);
            });
        }

        /// <summary>Focuses an entry as its renderer does when the user touches it, also when it
        /// had the focus already.</summary>
        public static void Focus(Phone phone, VisualElement entry) => phone.Do(() =>
        {
            ((IElementController)entry).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
            ((IElementController)entry).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
        });

        /// <summary>Types text in the page's search field and taps its search icon.</summary>
        public static void Search(Phone phone, Page page, string text) => phone.Do(() =>
        {
            page.FindByName<Entry>("searchData").Text = text;
            Tap(page.FindByName<Image>("searchAction"));
        });

        /// <summary>Presses the page's toolbar item of that text.</summary>
        public static void Toolbar(Phone phone, Page page, string text) => phone.Do(() => ((IMenuItemController)page.ToolbarItems.Single(t => t.Text == text)).Activate());

        /// <summary>The rows a report grid shows now: the columns given by number (1 when none),
        /// joined by "|".</summary>
        public static string[] Rows(Phone phone, TalsaVex.Utils.DataGrid grid, params int[] columns) =>
            phone.Get(() => ((IEnumerable<TalsaVex.Service.Respons.ReportList>)grid.ItemsSource ?? new List<TalsaVex.Service.Respons.ReportList>())
                .Select(r => string.Join("|", (columns.Length == 0 ? new[] { 1 } : columns).Select(c => r.toArray[c - 1]))).ToArray());

        /// <summary>The app's outer navigation page (MainPage), where pages are pushed over home.</summary>
        public static NavigationPage Nav() => (NavigationPage)Application.Current.MainPage;

        /// <summary>Waits until done holds (work the app does off the main loop too).</summary>
        public static void Until(Func<bool> done, string what = "the condition", int timeoutMs = 20000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (!done())
            {
                Assert.True(DateTime.UtcNow < end, "waited in vain for " + what);
                Thread.Sleep(50);
            }
        }
    }
}
