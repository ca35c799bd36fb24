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
        /// Render is called only for a HorizontalListview element. NewElement is dereferenced
        /// without a null check, so this assumes a non-null new element.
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
            e.NewElement.PropertyChanged += OnElementPropertyChanged;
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
