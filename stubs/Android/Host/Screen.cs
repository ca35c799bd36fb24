// Stand-in of the Android host (not Android code): what the platform renderers do for page life.
// After each piece of main-thread work it works out the pages on screen (MainPage, its modal
// stack, FlyoutPage.Detail, NavigationPage.CurrentPage, TabbedPage.CurrentPage, then the popups)
// and sends Disappearing to those that left and Appearing to those that came, as Android does.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Android.Host
{
    public static class Screen
    {
        /// <summary>The popup stack; Rg.Plugins.Popup's stand-in pushes and pops here.</summary>
        public static readonly List<Page> Popups = new List<Page>();

        static List<Page> shown = new List<Page>();
        public static Page Current { get; private set; }

        /// <summary>Each page that comes on top of the screen, in order.</summary>
        public static readonly List<Page> History = new List<Page>();
        public static event Action<Page> PageShown;

        static bool hooked;

        public static void Hook()
        {
            if (hooked) return;
            hooked = true;
            MainLoop.AfterWork += Refresh;
        }

        public static List<Page> Visible()
        {
            var chain = new List<Page>();
            var root = Application.Current?.MainPage;
            if (root == null) return chain;
            var modal = root.Navigation?.ModalStack;
            Walk(modal != null && modal.Count > 0 ? modal[modal.Count - 1] : root, chain);
            lock (Popups) chain.AddRange(Popups);
            return chain;
        }

        static void Walk(Page page, List<Page> chain)
        {
            if (page == null || chain.Contains(page)) return;
            chain.Add(page);
            switch (page)
            {
                case FlyoutPage f: Walk(f.Detail, chain); break;
                case NavigationPage n: Walk(n.CurrentPage, chain); break;
                case TabbedPage t: Walk(t.CurrentPage, chain); break;
                case CarouselPage c: Walk(c.CurrentPage, chain); break;
            }
        }

        /// <summary>Sends page life events for what changed since the last call.</summary>
        public static void Refresh()
        {
            List<Page> now = Visible();
            var gone = shown.Where(p => !now.Contains(p)).Reverse().ToList();
            var come = now.Where(p => !shown.Contains(p)).ToList();
            shown = now;
            foreach (var p in gone) p.SendDisappearing();
            foreach (var p in come)
            {
                // A rendered page runs its pending platform work (e.g. a DisplayAlert asked before it was shown).
                p.IsPlatformEnabled = true;
                p.SendAppearing();
            }
            var top = now.LastOrDefault();
            if (top != null && top != Current)
            {
                Current = top;
                lock (History) History.Add(top);
                Log.Print("PAGE", top.GetType().FullName + (string.IsNullOrEmpty(top.Title) ? "" : ": " + top.Title));
                PageShown?.Invoke(top);
            }
            else if (top == null) Current = null;
        }
    }
}
