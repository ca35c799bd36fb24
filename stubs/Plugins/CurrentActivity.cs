// Stand-in for Plugin.CurrentActivity (CrossCurrentActivity): keeps the activity it is given.
namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Android.App.Activity Activity { get; set; }
        void Init(Android.App.Activity activity, Android.OS.Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new HostCurrentActivity();

        sealed class HostCurrentActivity : ICurrentActivity
        {
            public Android.App.Activity Activity { get; set; }

            public void Init(Android.App.Activity activity, Android.OS.Bundle bundle) => Activity = activity;
        }
    }
}
