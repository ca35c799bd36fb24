// Stand-in for Acr.UserDialogs (UserDialogs, IUserDialogs, PromptResult, ToastConfig): every
// dialog is answered from the Android host's answer queue (Android.Host.Dialogs) and printed.
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.Host;

namespace Acr.UserDialogs
{
    public enum MaskType { Black, Clear, Gradient, None }

    public enum ToastPosition { Bottom, Top }

    public static class ToastConfig
    {
        public static ToastPosition DefaultPosition { get; set; } = ToastPosition.Bottom;
    }

    public class PromptResult
    {
        public PromptResult(bool ok, string text)
        {
            Ok = ok;
            Text = text;
        }

        public bool Ok { get; }
        public string Text { get; }
    }

    public interface IUserDialogs
    {
        IDisposable Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);
        void Alert(string message, string title = null, string okText = null);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);
        Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "", CancellationToken? cancelToken = null);
        Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons);
        void Toast(string title);
    }

    public static class UserDialogs
    {
        static IUserDialogs instance;

        public static IUserDialogs Instance => instance ??= new HostDialogs();

        public static void Init(Android.App.Activity activity)
        {
            instance ??= new HostDialogs();
        }
    }

    sealed class HostDialogs : IUserDialogs
    {
        public IDisposable Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            return new LoadingDialog(title, show);
        }

        public void Alert(string message, string title = null, string okText = null)
        {
            Dialogs.Next("ALERT", title, message, okText ?? "Ok");
        }

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
        {
            okText ??= "Ok";
            string answer = Dialogs.Next("CONFIRM", title, message, okText, cancelText ?? "Cancel");
            return Task.FromResult(answer == okText);
        }

        public Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "", CancellationToken? cancelToken = null)
        {
            okText ??= "Ok";
            cancelText ??= "Cancel";
            string answer = Dialogs.Next("PROMPT", title, message, okText, cancelText);
            bool ok = answer != cancelText;
            return Task.FromResult(new PromptResult(ok, ok && answer != okText ? answer : ""));
        }

        public Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons)
        {
            var all = new string[(buttons?.Length ?? 0) + 2];
            buttons?.CopyTo(all, 0);
            all[all.Length - 2] = destructive;
            all[all.Length - 1] = cancel;
            return Task.FromResult(Dialogs.Next("ACTIONSHEET", title, null, all));
        }

        public void Toast(string title)
        {
            Log.Print("TOAST", title + " (" + ToastConfig.DefaultPosition + ")");
        }
    }

    sealed class LoadingDialog : IDisposable
    {
        readonly string title;
        bool shown;

        public LoadingDialog(string title, bool show)
        {
            this.title = title;
            if (show)
            {
                shown = true;
                Log.Print("LOADING", "show " + title);
            }
        }

        public void Dispose()
        {
            if (!shown) return;
            shown = false;
            Log.Print("LOADING", "hide " + title);
        }
    }
}
