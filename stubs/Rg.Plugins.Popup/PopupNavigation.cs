// Stand-in for Rg.Plugins.Popup's PopupNavigation: pushes and removes popups on the Android host's
// popup stack on the main thread, and refreshes the screen so Appearing / Disappearing are sent.
using System;
using System.Threading.Tasks;
using Android.Host;
using Rg.Plugins.Popup.Pages;

namespace Rg.Plugins.Popup.Services
{
    public interface IPopupNavigation
    {
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
        Task RemovePageAsync(PopupPage page, bool animate = true);
    }

    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new HostPopupNavigation();
    }

    sealed class HostPopupNavigation : IPopupNavigation
    {
        public Task PushAsync(PopupPage page, bool animate = true) => OnMain(async () =>
        {
            lock (Screen.Popups)
            {
                if (Screen.Popups.Contains(page))
                    throw new InvalidOperationException("The page has been pushed already.");
                Screen.Popups.Add(page);
            }
            await Refresh();
            await page.AppearingAnimationBegin();
            await page.AppearingAnimationEnd();
        });

        public Task PopAsync(bool animate = true) => OnMain(() =>
        {
            PopupPage top;
            lock (Screen.Popups)
            {
                if (Screen.Popups.Count == 0)
                    throw new IndexOutOfRangeException("There is no popup to pop.");
                top = (PopupPage)Screen.Popups[Screen.Popups.Count - 1];
            }
            return Remove(top);
        });

        public Task RemovePageAsync(PopupPage page, bool animate = true) => OnMain(() => Remove(page));

        static async Task Remove(PopupPage page)
        {
            lock (Screen.Popups)
            {
                if (!Screen.Popups.Contains(page))
                    throw new InvalidOperationException("The page has not been pushed yet or has been removed already.");
            }
            await page.DisappearingAnimationBegin();
            lock (Screen.Popups) Screen.Popups.Remove(page);
            await Refresh();
            await page.DisappearingAnimationEnd();
        }

        /// <summary>Refreshes the screen as its own piece of main-thread work, so that a push made
        /// while the screen sends page events (an OnAppearing that opens a popup) is seen after them.</summary>
        static Task Refresh()
        {
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            MainLoop.Post(() =>
            {
                try
                {
                    Screen.Refresh();
                }
                finally
                {
                    done.SetResult(true);
                }
            });
            return done.Task;
        }

        static Task OnMain(Func<Task> work)
        {
            if (MainLoop.IsMainThread) return work();
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            MainLoop.Post(async () =>
            {
                try
                {
                    await work();
                    done.SetResult(true);
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            return done.Task;
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    /// <summary>Holds the namespace that the app's using lines name; the app calls none of its members.</summary>
    public static class NavigationExtension
    {
    }
}
