/*
 * Android renderer for ScrollViewModif that lets its ScrollingEnabled flag switch the native
 * scroller on and off. It subscribes to the element's property changes once, on first attachment,
 * and on each change reapplies the flag to the native child: scrollbars, nested scrolling and
 * scroll-container status follow it, and a touch handler consumes the child's touches while the
 * flag is false.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Java.Lang;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using Exception = System.Exception;

[assembly: ExportRenderer(typeof(TalsaVex.ScrollViewModif), typeof(TalsaVex.ScrollViewModifRenderer))]
namespace TalsaVex
{
    internal class ScrollViewModifRenderer : ScrollViewRenderer
    {
        public ScrollViewModifRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(VisualElementChangedEventArgs e)
        {
            base.OnElementChanged(e);

            // Returns on element replacement or detach, so only the first attachment subscribes.
            if (e.OldElement != null || Element == null)
            {
                return;
            }

            if (e.OldElement != null)
            {
                e.OldElement.PropertyChanged -= OnElementPropertyChanged;
            }
            e.NewElement.PropertyChanged += OnElementPropertyChanged;
        }

        protected void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            bool touchResult = false;

            // The cast relies on the ExportRenderer attribute above pairing this renderer with
            // ScrollViewModif.
            ScrollViewModif scrollComponent = (ScrollViewModif)Element;
            touchResult = scrollComponent.ScrollingEnabled; //Normal Scroll True

            if (this.ChildCount > 0)
            {
                this.GetChildAt(0).HorizontalScrollBarEnabled = touchResult;
                this.GetChildAt(0).VerticalScrollBarEnabled = touchResult;
                this.GetChildAt(0).CanScrollHorizontally(touchResult ? -1 : 1 );
                this.GetChildAt(0).CanScrollVertically(touchResult ? -1 : 1);
                this.GetChildAt(0).NestedScrollingEnabled = touchResult;
                this.GetChildAt(0).SetScrollContainer(touchResult);
                // Removing before adding keeps exactly one OnChildTouch handler, however many
                // property changes arrive.
                this.GetChildAt(0).Touch -= OnChildTouch;
                this.GetChildAt(0).Touch += OnChildTouch;
            }
        }

        /// <summary>
        /// The horizontal scrolling is done by the native child, so its touches are taken here
        /// while ScrollingEnabled is false; taps still reach the views inside it.
        /// </summary>
        void OnChildTouch(object sender, TouchEventArgs e)
        {
            e.Handled = !((ScrollViewModif)Element).ScrollingEnabled;
        }

    }
}
