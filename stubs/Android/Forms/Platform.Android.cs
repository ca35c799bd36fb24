// Stand-in of Xamarin.Forms.Platform.Android: only what the app calls. FormsAppCompatActivity
// runs the Forms app in the activity's life (start, sleep on stop, resume on restart). Renderers
// are not made here (nothing is drawn); a renderer's base only keeps its element and child views.
using System;
using Android.Host;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : Attribute
    {
        public ExportRendererAttribute(Type handler, Type target) { Handler = handler; Target = target; }
        public Type Handler { get; }
        public Type Target { get; }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::AndroidX.AppCompat.App.AppCompatActivity
    {
        Application application;
        bool started, sleeping;

        protected void LoadApplication(Application app)
        {
            application = app ?? throw new ArgumentNullException(nameof(app));
            Application.Current = app;
            if (LifeState == State.Started || LifeState == State.Resumed) Start();
        }

        protected internal override void OnStart()
        {
            base.OnStart();
            if (sleeping) { sleeping = false; application?.SendResume(); }
            else Start();
        }

        protected internal override void OnStop()
        {
            base.OnStop();
            if (application != null && started && !sleeping) { sleeping = true; application.SendSleep(); }
        }

        void Start()
        {
            if (started || application == null) return;
            started = true;
            Log.Print("APP", "start " + application.GetType().FullName);
            application.SendStart();
        }
    }

    public class VisualElementChangedEventArgs : EventArgs
    {
        public VisualElementChangedEventArgs(VisualElement oldElement, VisualElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public VisualElement OldElement { get; }
        public VisualElement NewElement { get; }
    }

    public class ScrollViewRenderer : global::Android.Views.ViewGroup
    {
        public ScrollViewRenderer(global::Android.Content.Context context) : base(context) { }

        public VisualElement Element { get; private set; }

        protected virtual void OnElementChanged(VisualElementChangedEventArgs e) => Element = e.NewElement;
    }
}
