using Android.Content;
using Android.Util;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Color = Android.Graphics.Color;

namespace TalsaVex
{
    public class HorizontalListviewRenderer : ScrollViewRenderer
    {
        public HorizontalListviewRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// Render is called only for a HorizontalListview element. NewElement may be null when
        /// the renderer is detached, so it is only subscribed to when present.
        /// </summary>
        protected override void OnElementChanged(VisualElementChangedEventArgs e)
        {
            base.OnElementChanged(e);

            HorizontalListview view = e.NewElement as HorizontalListview;
            view?.Render();
            if (e.OldElement != null)
            {
                e.OldElement.PropertyChanged -= OnElementPropertyChanged;
            }
            if (e.NewElement != null)
            {
                e.NewElement.PropertyChanged += OnElementPropertyChanged;
            }
        }

        /// <summary>
        /// The scroll bars are hidden again on every property change, because the native child can
        /// be recreated after the first render.
        /// </summary>
        protected void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {   
            if (this.ChildCount > 0 )
            {
                this.GetChildAt(0).HorizontalScrollBarEnabled = false;
                this.GetChildAt(0).VerticalScrollBarEnabled = false;
            }
        }
    }
}
