/*
 * Attached properties let XAML bindings drive a DocumentViewer's zoom and report whether zooming
 * is possible. Setting IncreaseZoom or DecreaseZoom to true calls the viewer's matching zoom
 * method. Setting either to false does nothing. Because WPF runs the change callback only when the
 * value actually changes, a binding must go back to false before another true can zoom again. When
 * CanIncreaseZoom or CanDecreaseZoom changes, its new value is copied into the matching Publish
 * property.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Prilatix.NorvoLix.GUI.Base.Util
{
    public class DocumentViewerHelper
    {
        /// <summary>
        /// The value acts as a trigger rather than stored state: each change to true zooms in one
        /// step.
        /// </summary>
        public static readonly DependencyProperty IncreaseZoomProperty =
           DependencyProperty.RegisterAttached("IncreaseZoom", typeof(bool), typeof(DocumentViewerHelper),
                                   new FrameworkPropertyMetadata(IncreaseZoomChanged));

        public static readonly DependencyProperty CanIncreaseZoomProperty =
           DependencyProperty.RegisterAttached("CanIncreaseZoom", typeof(bool), typeof(DocumentViewerHelper),
                                   new FrameworkPropertyMetadata(CanIncreaseZoomChanged));

        /// <summary>
        /// Defaults to true. Its Get accessor does not return this stored value; it reads the
        /// viewer's own CanIncreaseZoom.
        /// </summary>
        public static readonly DependencyProperty CanIncreaseZoomPublishProperty =
           DependencyProperty.RegisterAttached("CanIncreaseZoomPublish", typeof(bool), typeof(DocumentViewerHelper), new PropertyMetadata(true));

        public static readonly DependencyProperty DecreaseZoomProperty =
          DependencyProperty.RegisterAttached("DecreaseZoom", typeof(bool), typeof(DocumentViewerHelper),
                                  new FrameworkPropertyMetadata(DecreaseZoomChanged));

        public static readonly DependencyProperty CanDecreaseZoomProperty =
           DependencyProperty.RegisterAttached("CanDecreaseZoom", typeof(bool), typeof(DocumentViewerHelper),
                                   new FrameworkPropertyMetadata(CanDecreaseZoomChanged));

        public static readonly DependencyProperty CanDecreaseZoomPublishProperty =
           DependencyProperty.RegisterAttached("CanDecreaseZoomPublish", typeof(bool), typeof(DocumentViewerHelper), new PropertyMetadata(true));

        private static void IncreaseZoomChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var target = d as DocumentViewer;

            // "as Boolean?" turns null or a non-bool into null, which GetValueOrDefault makes
            // false, so only a true value zooms. Targets that are not a DocumentViewer are ignored
            // here.
            if (target != null && (e.NewValue as Boolean?).GetValueOrDefault())
            {
                target.IncreaseZoom();
            }
        }

        public static void SetIncreaseZoom(DocumentViewer target, Boolean value)
        {
            target.SetValue(IncreaseZoomProperty, value);
        }

        private static void CanIncreaseZoomChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Unlike the zoom callbacks, this uses a direct cast, so the property must be attached
            // only to a DocumentViewer; any other element throws InvalidCastException.
            SetCanIncreaseZoomPublish((DocumentViewer)d, (Boolean)e.NewValue);
        }

        /// <summary>
        /// Returns the viewer's built-in CanIncreaseZoom rather than the attached value set through
        /// SetCanIncreaseZoom.
        /// </summary>
        public static Boolean GetCanIncreaseZoom(DocumentViewer source)
        {
            return source.CanIncreaseZoom;
        }

        public static void SetCanIncreaseZoom(DocumentViewer target, Boolean value)
        {
            target.SetValue(CanIncreaseZoomProperty, value);
        }

        public static Boolean GetCanIncreaseZoomPublish(DocumentViewer source)
        {
            return DocumentViewerHelper.GetCanIncreaseZoom(source);
        }

        public static void SetCanIncreaseZoomPublish(DocumentViewer target, Boolean value)
        {
            target.SetValue(CanIncreaseZoomPublishProperty, value);
        }

        private static void DecreaseZoomChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var target = d as DocumentViewer;

            // Same rule as for increasing: only a true value calls DecreaseZoom, and
            // non-DocumentViewer targets are skipped.
            if (target != null && (e.NewValue as Boolean?).GetValueOrDefault())
            {
                target.DecreaseZoom();
            }
        }

        public static void SetDecreaseZoom(DocumentViewer target, Boolean value)
        {
            target.SetValue(DecreaseZoomProperty, value);
        }

        private static void CanDecreaseZoomChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Like the increase callback, this cast requires d to be a DocumentViewer.
            SetCanDecreaseZoomPublish((DocumentViewer)d, (Boolean)e.NewValue);
        }

        public static Boolean GetCanDecreaseZoom(DocumentViewer source)
        {
            return source.CanDecreaseZoom;
        }

        public static void SetCanDecreaseZoom(DocumentViewer target, Boolean value)
        {
            target.SetValue(CanDecreaseZoomProperty, value);
        }

        public static Boolean GetCanDecreaseZoomPublish(DocumentViewer source)
        {
            return DocumentViewerHelper.GetCanDecreaseZoom(source);
        }

        public static void SetCanDecreaseZoomPublish(DocumentViewer target, Boolean value)
        {
            target.SetValue(CanDecreaseZoomPublishProperty, value);
        }
    }
}
