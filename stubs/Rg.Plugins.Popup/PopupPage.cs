// Stand-in for Rg.Plugins.Popup (Popup, PopupPage, ScaleAnimation): a popup is a ContentPage kept
// on the Android host's popup stack (Android.Host.Screen.Popups); nothing is drawn.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static void Init(Android.Content.Context context)
        {
        }
    }
}

namespace Rg.Plugins.Popup.Animations
{
    public enum MoveAnimationOptions { Center, Left, Right, Top, Bottom }

    public class ScaleAnimation
    {
        public MoveAnimationOptions PositionIn { get; set; }
        public MoveAnimationOptions PositionOut { get; set; }
        public double ScaleIn { get; set; } = 0.8;
        public double ScaleOut { get; set; } = 0.8;
        public uint DurationIn { get; set; } = 200;
        public uint DurationOut { get; set; } = 200;
        public Easing EasingIn { get; set; } = Easing.SinOut;
        public Easing EasingOut { get; set; } = Easing.SinIn;
        public bool HasBackgroundAnimation { get; set; } = true;
    }
}

namespace Rg.Plugins.Popup.Pages
{
    using Rg.Plugins.Popup.Animations;
    using Rg.Plugins.Popup.Services;

    public class PopupPage : ContentPage
    {
        public static readonly BindableProperty HasSystemPaddingProperty =
            BindableProperty.Create(nameof(HasSystemPadding), typeof(bool), typeof(PopupPage), true);

        public bool HasSystemPadding
        {
            get => (bool)GetValue(HasSystemPaddingProperty);
            set => SetValue(HasSystemPaddingProperty, value);
        }

        public ScaleAnimation Animation { get; set; } = new ScaleAnimation();

        protected virtual void OnAppearingAnimationBegin() { }
        protected virtual void OnAppearingAnimationEnd() { }
        protected virtual void OnDisappearingAnimationBegin() { }
        protected virtual void OnDisappearingAnimationEnd() { }
        protected virtual Task OnAppearingAnimationBeginAsync() => Task.CompletedTask;
        protected virtual Task OnAppearingAnimationEndAsync() => Task.CompletedTask;
        protected virtual Task OnDisappearingAnimationBeginAsync() => Task.CompletedTask;
        protected virtual Task OnDisappearingAnimationEndAsync() => Task.CompletedTask;

        /// <summary>True closes the popup when the shade around it is tapped.</summary>
        protected virtual bool OnBackgroundClicked() => true;

        /// <summary>What the platform does when the shade around the popup is tapped.</summary>
        public async Task SendBackgroundClick()
        {
            if (OnBackgroundClicked())
                await PopupNavigation.Instance.RemovePageAsync(this);
        }

        internal async Task AppearingAnimationBegin()
        {
            OnAppearingAnimationBegin();
            await OnAppearingAnimationBeginAsync();
        }

        internal async Task AppearingAnimationEnd()
        {
            OnAppearingAnimationEnd();
            await OnAppearingAnimationEndAsync();
        }

        internal async Task DisappearingAnimationBegin()
        {
            OnDisappearingAnimationBegin();
            await OnDisappearingAnimationBeginAsync();
        }

        internal async Task DisappearingAnimationEnd()
        {
            OnDisappearingAnimationEnd();
            await OnDisappearingAnimationEndAsync();
        }
    }
}
