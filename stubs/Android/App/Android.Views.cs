// Stand-in of Mono.Android's Android.Views and Android.Widget: only what the app calls. Views hold
// their state (text, visibility, focus) so that a test can read and tap them; nothing is drawn.
// Toasts are printed.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    [Flags]
    public enum WindowFeatures { NoTitle = 1 }

    [Flags]
    public enum WindowManagerFlags { Fullscreen = 0x400, ShowWhenLocked = 0x80000, TurnScreenOn = 0x200000, DismissKeyguard = 0x400000 }

    public class Window : Java.Lang.Object
    {
        public WindowManagerFlags Flags { get; private set; }
        public WindowFeatures Features { get; internal set; }
        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
    }

    public class View : Java.Lang.Object
    {
        static View focused;

        public View(Context context) { }

        public int Id { get; set; }
        public ViewStates Visibility { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public bool HorizontalScrollBarEnabled { get; set; } = true;
        public bool VerticalScrollBarEnabled { get; set; } = true;
        public bool NestedScrollingEnabled { get; set; } = true;
        public bool IsScrollContainer { get; private set; }
        public bool IsFocused => focused == this;

        public event EventHandler<FocusChangeEventArgs> FocusChange;
        /// <summary>A touch on the view; nothing here raises it, as nothing is drawn.</summary>
        public event EventHandler<TouchEventArgs> Touch;

        public virtual bool CanScrollHorizontally(int direction) => false;
        public virtual bool CanScrollVertically(int direction) => false;
        public void SetScrollContainer(bool isScrollContainer) => IsScrollContainer = isScrollContainer;

        public bool RequestFocus()
        {
            if (focused == this) return true;
            var old = focused;
            focused = this;
            old?.FocusChange?.Invoke(old, new FocusChangeEventArgs(false));
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true));
            return true;
        }

        public virtual View FindViewById(int id) => Id == id ? this : null;

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
            public bool HasFocus { get; }
        }

        public class TouchEventArgs : EventArgs
        {
            public bool Handled { get; set; }
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public int ChildCount => children.Count;
        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
        public void AddView(View child) => children.Add(child);

        public override View FindViewById(int id) => base.FindViewById(id) ?? children.Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1, WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public int LeftMargin { get; set; }
            public int RightMargin { get; set; }
        }
    }

    /// <summary>Builds an activity's views from the app's layout XML (embedded in the app as
    /// "layout/NAME.xml"), naming them by the ids of the app's Resource class.</summary>
    static class LayoutInflater
    {
        public static View Inflate(Assembly app, int layoutId, Context context)
        {
            var resource = app.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Layout") != null);
            string name = Field(resource?.GetNestedType("Layout"), layoutId)
                ?? throw new InvalidOperationException("Resources$NotFoundException: layout 0x" + layoutId.ToString("x"));
            using var stream = app.GetManifestResourceStream("layout/" + name + ".xml")
                ?? throw new InvalidOperationException("layout/" + name + ".xml is not in " + app.GetName().Name);
            var ids = resource.GetNestedType("Id");
            return Build(XDocument.Load(stream).Root, ids, context);
        }

        static string Field(Type t, int value) =>
            t?.GetFields(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(f => f.IsLiteral && (int)f.GetRawConstantValue() == value)?.Name;

        static View Build(XElement e, Type ids, Context context)
        {
            XNamespace android = "http://schemas.android.com/apk/res/android";
            View view;
            switch (e.Name.LocalName)
            {
                case "TextView": view = new Widget.TextView(context); break;
                case "Button": view = new Widget.Button(context); break;
                case "EditText": view = new Widget.EditText(context); break;
                case "LinearLayout": view = new Widget.LinearLayout(context); break;
                default: view = e.HasElements ? new ViewGroup(context) : new View(context); break;
            }
            string id = (string)e.Attribute(android + "id");
            if (id != null && ids?.GetField(id.Substring(id.IndexOf('/') + 1)) is FieldInfo f) view.Id = (int)f.GetRawConstantValue();
            string text = (string)e.Attribute(android + "text");
            if (view is Widget.TextView tv && text != null && !text.StartsWith("@")) tv.Text = text;
            foreach (var child in e.Elements()) ((ViewGroup)view).AddView(Build(child, ids, context));
            return view;
        }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public enum Orientation { Horizontal = 0, Vertical = 1 }
    public enum ToastLength { Short = 0, Long = 1 }

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }
        public string Text { get; set; } = "";
        public string Hint { get; set; }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public event EventHandler Click;

        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public Orientation Orientation { get; set; }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    public class DatePicker : ViewGroup
    {
        public DatePicker(Context context) : base(context) { }
        public DateTime DateTime { get; set; } = DateTime.Today;
    }

    public class Toast : Java.Lang.Object
    {
        readonly string text;
        readonly ToastLength duration;
        Toast(string text, ToastLength duration) { this.text = text; this.duration = duration; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text, duration);
        public void Show() => Host.Log.Print("TOAST", text + " (" + duration + ")");
    }
}
