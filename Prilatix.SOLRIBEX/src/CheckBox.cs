using System.Windows;
using System.Windows.Media;
using System;

namespace Prilatix.SOLRIBEX
{
    /// <summary>
    /// Represents an SOLRIBEX control that lets the user select binary options.
    /// </summary>
    public class CheckBox : System.Windows.Controls.CheckBox
    {
        #region Constructor

        /// <summary>
        /// Initializes an instance of the <see cref="CheckBox"/> class.
        /// </summary>
        static CheckBox()
        {
            // Without this override the control would keep the base CheckBox style; the key makes
            // WPF look up a default style keyed by this type instead.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CheckBox), new FrameworkPropertyMetadata(typeof(CheckBox)));
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Identifies the <see cref="HoverBackground"/> property.
        /// </summary>
        public static readonly DependencyProperty HoverBackgroundProperty = 
            DependencyProperty.Register("HoverBackground", typeof(Brush), typeof(CheckBox));

        /// <summary>
        /// Gets or sets the <see cref="Brush"/> used to paint the background when the mouse is over the <see cref="CheckBox"/>.
        /// </summary>
        public Brush HoverBackground
        {
            get { return (Brush)GetValue(HoverBackgroundProperty); }
            set { SetValue(HoverBackgroundProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="HoverForeground"/> property.
        /// </summary>
        public static readonly DependencyProperty HoverForegroundProperty = 
            DependencyProperty.Register("HoverForeground", typeof(Brush), typeof(CheckBox));

        /// <summary>
        /// Gets or sets the <see cref="Brush"/> used to paint the foreground when the mouse is over the <see cref="CheckBox"/>.
        /// </summary>
        public Brush HoverForeground
        {
            get { return (Brush)GetValue(HoverForegroundProperty); }
            set { SetValue(HoverForegroundProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="PressedBackground"/> property.
        /// </summary>
        public static readonly DependencyProperty PressedBackgroundProperty = 
            DependencyProperty.Register("PressedBackground", typeof(Brush), typeof(CheckBox));

        /// <summary>
        /// Gets or sets the <see cref="Brush"/> used to paint the background when the <see cref="CheckBox"/> is pressed.
        /// </summary>
        public Brush PressedBackground
        {
            get { return (Brush)GetValue(PressedBackgroundProperty); }
            set { SetValue(PressedBackgroundProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="PressedForeground"/> property.
        /// </summary>
        public static readonly DependencyProperty PressedForegroundProperty = 
            DependencyProperty.Register("PressedForeground", typeof(Brush), typeof(CheckBox));

        /// <summary>
        /// Gets or sets the <see cref="Brush"/> used to paint the foreground when the <see cref="CheckBox"/> is pressed.
        /// </summary>
        public Brush PressedForeground
        {
            get { return (Brush)GetValue(PressedForegroundProperty); }
            set { SetValue(PressedForegroundProperty, value); }
        }
        /// <summary>
        /// Identifies the <see cref="DisabledBackground"/> property.
        /// </summary>
        public static readonly DependencyProperty DisabledBackgroundProperty = 
            DependencyProperty.Register("DisabledBackground", typeof(Brush), typeof(CheckBox));

        /// <summary>
        /// Gets or sets the background when the control is disabled
        /// </summary>
        public Brush DisabledBackground
        {
            get { return (Brush)GetValue(DisabledBackgroundProperty); }
            set { SetValue(DisabledBackgroundProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="IconChecked"/> property.
        /// </summary>
        public static readonly DependencyProperty IconCheckedProperty = 
            DependencyProperty.Register("IconChecked", typeof(string), typeof(CheckBox), new FrameworkPropertyMetadata("", OnCurrentIconChanged));

        /// <summary>
        /// Gets or sets the icon when the <see cref="CheckBox"/> is checked.
        /// </summary>
        public string IconChecked
        {
            get { return (string)GetValue(IconCheckedProperty); }
            set { SetValue(IconCheckedProperty, value); }
        }

        //onChange callback for the <see cref="IconChecked"/> property
        private static void OnCurrentIconChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // Empty or null clears ContentChecked back to its default rather than storing an empty
            // icon.
            string name = (string)e.NewValue;
            if (String.IsNullOrEmpty(name))
            {
                sender.ClearValue(ContentCheckedProperty);
                return;
            }
            // The name is a resource key looked up through the element tree and application
            // resources; "as" gives null if the sender is not this CheckBox type.
            object icon = (sender as CheckBox).TryFindResource(name);
            if (icon != null)
            {
                sender.SetValue(ContentCheckedProperty, icon);
                return;
            }
            else
            {
                // When the key is not found, the library's own Commons.xaml is loaded and its
                // "Common.Icon.Ok" entry is used, so an unknown name still shows the ok icon
                // rather than nothing.
                ResourceDictionary xaml = new ResourceDictionary();
                xaml.Source = new System.Uri("/Prilatix.SOLRIBEX;component/Common/Commons.xaml", System.UriKind.Relative);
                object objTemp = xaml["Common.Icon.Ok"];
                sender.SetValue(ContentCheckedProperty, objTemp);
            }
        }


        /// <summary>
        ///  Identifies the <see cref="ContentChecked"/> property.
        /// </summary>
        public static readonly DependencyProperty ContentCheckedProperty = 
            DependencyProperty.Register("ContentChecked", typeof(UIElement), typeof(CheckBox));

        /// <summary>
        /// Gets or sets the Icon of the <see cref="CheckBox"/> when checked.
        /// </summary>
        public UIElement ContentChecked
        {
            get { return (UIElement)GetValue(ContentCheckedProperty); }
            set { SetValue(ContentCheckedProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="IconCheckedSize"/> property.
        /// </summary>
        public static readonly DependencyProperty IconCheckedSizeProperty = 
            DependencyProperty.Register("IconCheckedSize", typeof(double), typeof(CheckBox));

        /// <summary>
        /// Gets or sets the Size of the icon of the <see cref="CheckBox"/> when checked.
        /// </summary>
        [System.ComponentModel.TypeConverterAttribute(typeof(LengthConverter))]
        public double IconCheckedSize
        {
            // The LengthConverter attribute lets XAML give this size with units or "Auto", not
            // just a bare number.
            get { return (double)GetValue(IconCheckedSizeProperty); }
            set { SetValue(IconCheckedSizeProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="CheckBoxPosition"/> property.
        /// </summary>
        public static readonly DependencyProperty CheckBoxPositionProperty =
            DependencyProperty.Register("CheckBoxPosition", typeof(CheckBoxPositions), typeof(CheckBox), new FrameworkPropertyMetadata(CheckBoxPositions.Left));

        /// <summary>
        /// Gets or sets if the <see cref="CheckBox"/> should be placed before or after the content.  
        /// </summary>
        public CheckBoxPositions CheckBoxPosition
        {
            get { return (CheckBoxPositions)GetValue(CheckBoxPositionProperty); }
            set { SetValue(CheckBoxPositionProperty, value); }
        }
        #endregion
    }
}
