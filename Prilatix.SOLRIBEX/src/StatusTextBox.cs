/*
 * A WPF text box that keeps the typed text apart from what it shows, so the display can be masked
 * with one repeated character, and that draws L-shaped marks in its four corners. The Text
 * property declared here holds the unmasked text; setBaseText writes its display form into the
 * inherited text, and onTextChanged folds user edits on the display back into Text, which then
 * re-renders the display. A flag shared by these two methods stops the re-render from being read
 * as a new user edit. applyStatusSize rebuilds the corner marks and the inner border margin after
 * size changes, template application and changes to the three sizing properties.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Prilatix.SOLRIBEX
{
    public class StatusTextBox: TextBox
    {

        /// <summary>
        /// Last width reported by SizeChanged; it is 0 until the first such event and is the x
        /// reference for the right-hand corner marks.
        /// </summary>
        private double m_width;

        /// <summary>
        /// Last height from SizeChanged, used as the y reference for the lower corner marks.
        /// </summary>
        private double m_height;

        /// <summary>
        /// Set by setBaseText around its write to base.Text, so that a TextChanged raised by that
        /// write is skipped by onTextChanged instead of being folded back into Text.
        /// </summary>
        private bool m_noChange = false;
        /// <summary>
        /// The brush properties and Status have no change callback, and nothing in this class reads
        /// them; they take effect only through a style or template that binds to them.
        /// </summary>
        public static readonly DependencyProperty StatusOkBrushProperty = DependencyProperty.Register("StatusOkBrush", typeof(Brush), typeof(StatusTextBox));

        /// <summary>
        /// OK, error and warning brushes
        /// </summary>
        public Brush StatusOkBrush
        {
            get
            {
                return (Brush)GetValue(StatusOkBrushProperty);

            }
            set
            {
                SetValue(StatusOkBrushProperty, value);
            }
        }

        public static readonly DependencyProperty StatusErrorBrushProperty = DependencyProperty.Register("StatusErrorBrush", typeof(Brush), typeof(StatusTextBox));

        public Brush StatusErrorBrush
        {
            get
            {
                return (Brush)GetValue(StatusErrorBrushProperty);

            }
            set
            {
                SetValue(StatusErrorBrushProperty, value);
            }
        }
        public static readonly DependencyProperty StatusWarningBrushProperty = DependencyProperty.Register("StatusWarningBrush", typeof(Brush), typeof(StatusTextBox));

        public Brush StatusWarningBrush
        {
            get
            {
                return (Brush)GetValue(StatusWarningBrushProperty);

            }
            set
            {
                SetValue(StatusWarningBrushProperty, value);
            }
        }
        /// <summary>
        /// Typed with ErrorStates and, like the brushes, only stored.
        /// </summary>
        public static readonly DependencyProperty StatusProperty = DependencyProperty.Register("Status", typeof(ErrorStates), typeof(StatusTextBox));
        public ErrorStates Status
        {
            get
            {
                return (ErrorStates)GetValue(StatusProperty);

            }
            set
            {
                SetValue(StatusProperty, value);
            }
        }

        /// <summary>
        /// Length of each arm of a corner mark, 10 by default; a change rebuilds the marks.
        /// </summary>
        public static readonly DependencyProperty StatusSizeProperty = DependencyProperty.Register(
            "StatusSize",
            typeof(double),
            typeof(StatusTextBox),
            new FrameworkPropertyMetadata(10.0, OnStatusSizeChanged)
        );


        public double StatusSize
        {
            get
            {
                return (double)GetValue(StatusSizeProperty);
            }
            set
            {
                SetValue(StatusSizeProperty, value);
            }
        }

        private static void OnStatusSizeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as StatusTextBox).applyStatusSize();
        }


        /// <summary>
        /// Thickness of each corner mark arm, 3 by default; it also counts toward the inner
        /// border's margin.
        /// </summary>
        public static readonly DependencyProperty StatusLineWidthProperty = DependencyProperty.Register(
            "StatusLineWidth",
            typeof(double),
            typeof(StatusTextBox),
            new FrameworkPropertyMetadata(3.0, OnStatusLineWidthChanged)
        );


        public double StatusLineWidth
        {
            get
            {
                return (double)GetValue(StatusLineWidthProperty);
            }
            set
            {
                SetValue(StatusLineWidthProperty, value);
            }
        }

        private static void OnStatusLineWidthChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as StatusTextBox).applyStatusSize();
        }
        /// <summary>
        /// Gap between the corner marks and the inner border: the border margin is StatusLineWidth
        /// + StatusMargin, so 3 + 3 = 6 on every side with the defaults.
        /// </summary>
        public static readonly DependencyProperty StatusMarginProperty = DependencyProperty.Register(
            "StatusMargin",
            typeof(double),
            typeof(StatusTextBox),
            new FrameworkPropertyMetadata(3.0, OnStatusMarginChanged)
        );


        public double StatusMargin
        {
            get
            {
                return (double)GetValue(StatusMarginProperty);
            }
            set
            {
                SetValue(StatusMarginProperty, value);
            }
        }

        private static void OnStatusMarginChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as StatusTextBox).applyStatusSize();
        }

        public static readonly DependencyProperty StatusBrushProperty = DependencyProperty.Register("StatusBrush", typeof(Brush), typeof(StatusTextBox));

        public Brush StatusBrush
        {
            get
            {
                return (Brush)GetValue(StatusBrushProperty);

            }
            set
            {
                SetValue(StatusBrushProperty, value);
            }
        }

        public static readonly DependencyProperty HoverStatusBrushProperty = DependencyProperty.Register("HoverStatusBrush", typeof(Brush), typeof(StatusTextBox));

        public Brush HoverStatusBrush
        {
            get
            {
                return (Brush)GetValue(HoverStatusBrushProperty);

            }
            set
            {
                SetValue(HoverStatusBrushProperty, value);
            }
        }

        public static readonly DependencyProperty FocusStatusBrushProperty = DependencyProperty.Register("FocusStatusBrush", typeof(Brush), typeof(StatusTextBox));

        public Brush FocusStatusBrush
        {
            get
            {
                return (Brush)GetValue(FocusStatusBrushProperty);

            }
            set
            {
                SetValue(FocusStatusBrushProperty, value);
            }
        }
        /// <summary>
        /// overridden DP to replace text with character
        /// </summary>
        public static readonly DependencyProperty PasswordCharProperty = DependencyProperty.Register(
            "PasswordChar",
            typeof(char),
            typeof(StatusTextBox),
            new FrameworkPropertyMetadata('\0', OnPasswordCharChanged)
        );

        /// <summary>
        /// Character to replace on screen
        /// </summary>
        public char PasswordChar
        {
            get { return (char)GetValue(PasswordCharProperty); }
            set { SetValue(PasswordCharProperty, value); }
        }

        /// <summary>
        /// Re-renders the display from the unmasked Text with the new mask character, or unmasked
        /// when it is '\0'. The handler is detached during the write and attached again afterwards;
        /// OnApplyTemplate's remove-then-add keeps this from ever leaving two subscriptions.
        /// </summary>
        private static void OnPasswordCharChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as StatusTextBox).TextChanged -= (sender as StatusTextBox).onTextChanged;
            var textBox = (sender as StatusTextBox);
            string text = textBox.Text;
            textBox.setBaseText(text);
            textBox.TextChanged += textBox.onTextChanged;
         }

        /// <summary>
        /// This Text hides TextBox.Text and is a separate property: it holds the unmasked text,
        /// while base.Text holds what is shown. Its callback pushes every new value to the display
        /// through setBaseText.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text",
            typeof(string),
            typeof(StatusTextBox),
            new FrameworkPropertyMetadata( OnClearTextChanged )
        );

        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }
            set { 
                SetValue(TextProperty, value);
            }
        }

        private static void OnClearTextChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as StatusTextBox).setBaseText((string)args.NewValue );
        }

        /// <summary>
        /// Writes the display form of text into base.Text: empty for null or empty input, the mask
        /// character repeated text.Length times when PasswordChar is not '\0', else the text
        /// itself, e.g. "abc" with '*' shows "***".
        /// </summary>
        public void setBaseText(string text)
        {
            m_noChange = true;
            if (string.IsNullOrEmpty(text))
            {
                base.Text = "";
            }
            else if( PasswordChar != 0 )
            {
                base.Text = new string(PasswordChar, text.Length);
            }
            else
            {
                base.Text = text;
            }
            // Cleared again in case the write raised no TextChanged to consume the flag, which
            // would otherwise swallow the next real edit.
            m_noChange = false;
        }

        // set default style
        static StatusTextBox()
        {
            // Makes WPF look up the default style keyed on StatusTextBox rather than TextBox; its
            // template is where the parts named "border" and "statusCorners" are searched for.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(StatusTextBox), new FrameworkPropertyMetadata(typeof(StatusTextBox)));
        }
 
        /// <summary>
        /// Remove-then-add keeps one subscription per handler however often the template is
        /// applied. Any Text set earlier is then pushed to the display, and the corner geometry is
        /// built now that Template can be searched for named parts.
        /// </summary>
        public override void OnApplyTemplate()
        {
            SizeChanged -= onSizeChanged;
            SizeChanged += onSizeChanged;
            TextChanged -= onTextChanged;
            TextChanged += onTextChanged;
            if (Text != null)
            {
                setBaseText(Text);
            }
            applyStatusSize();
            base.OnApplyTemplate();
        }

  
        private void onTextChanged(object sender, TextChangedEventArgs e)
        {
            // The event came from setBaseText: consume the flag and ignore it.
            if (m_noChange)
            {
                m_noChange = false;
                return;
            }
            int index = CaretIndex;
            string s = base.Text;
            string output = Text;
            // With no unmasked text yet, or one that already matches the display, the display
            // becomes the new value; e.g. the first key typed into an empty masked box still shows
            // the real character here, so Text becomes that character.
            if (string.IsNullOrEmpty( output ) || output == s )
            {
                // probably gets here when password char is added or password string is cleared
                // when the event is fired but no text is changed
                output = s;
            }
            else
            {
                // apply changes to output string
                foreach (TextChange change in e.Changes)
                {
                    // Each change is replayed on the unmasked string at the same offset, with the
                    // added characters read from the display, where they are still unmasked.
                    // Example: Text "abc", display "***", typing X at caret 1 gives display "*X**"
                    // and a change at offset 1 removing 0 and adding 1, so output is "aXbc";
                    // setting Text then re-masks the display to "****".
                    output = output.Remove(change.Offset, change.RemovedLength);
                    output = output.Insert(change.Offset, s.Substring(change.Offset, change.AddedLength));
                }
            }
            // Setting Text runs OnClearTextChanged, which rewrites the display through
            // setBaseText.
            Text = output;
            // Puts back the caret position captured before the display was rewritten, so it stays
            // after the edited character.
            CaretIndex = index;
        }

        /// <summary>
        /// Records the new size for the right and lower corner marks, then rebuilds them.
        /// </summary>
        private void onSizeChanged(object sender, SizeChangedEventArgs e)
        {
            m_width = e.NewSize.Width;
            m_height = e.NewSize.Height;
            applyStatusSize();
        }

        private void applyStatusSize()
        {
            // Before a template is applied there are no named parts to find; each missing part is
            // skipped on its own below.
            if( Template == null )
            {
                return;
            }
            var border = Template.FindName("border", this) as Border;
            if( border != null )
            {
                // Insets the inner border by arm thickness plus gap so it sits inside the corner
                // marks.
                border.Margin = new Thickness(StatusLineWidth + StatusMargin);
            }
            var corners = Template.FindName("statusCorners", this) as Path;
            if (corners != null)
            {
                // Each corner gets two rectangles forming an L: a horizontal arm StatusSize long
                // and StatusLineWidth thick, and a vertical arm StatusLineWidth wide and
                // StatusSize tall. With width 100, height 30 and the defaults, the upper-right
                // arms start at x 90 (10×3) and x 97 (3×10), and the lower-left ones at y 27 and y
                // 20.
                var upperLeftHorizontal = new RectangleGeometry();
                upperLeftHorizontal.Rect = new Rect(0, 0, StatusSize, StatusLineWidth);
                var upperLeftVertical = new RectangleGeometry();
                upperLeftVertical.Rect = new Rect(0, 0, StatusLineWidth, StatusSize);
                var upperRightHorizontal = new RectangleGeometry();
                // Right-hand and lower positions are offsets back from m_width and m_height, so
                // they line up with the edges only after onSizeChanged has recorded a size.
                upperRightHorizontal.Rect = new Rect(m_width - StatusSize, 0, StatusSize, StatusLineWidth);
                var upperRightVertical = new RectangleGeometry();
                upperRightVertical.Rect = new Rect(m_width - StatusLineWidth, 0, StatusLineWidth, StatusSize);
                var lowerHorizontal = new RectangleGeometry();
                lowerHorizontal.Rect = new Rect(0, m_height - StatusLineWidth, StatusSize, StatusLineWidth);
                var lowerVertical = new RectangleGeometry();
                lowerVertical.Rect = new Rect(0, m_height - StatusSize, StatusLineWidth, StatusSize);
                var lowerRightHorizontal = new RectangleGeometry();
                lowerRightHorizontal.Rect = new Rect(m_width - StatusSize, m_height - StatusLineWidth, StatusSize, StatusLineWidth);
                var lowerRightVertical = new RectangleGeometry();
                lowerRightVertical.Rect = new Rect(m_width - StatusLineWidth, m_height - StatusSize, StatusLineWidth, StatusSize);
                var corner = new GeometryGroup();
                corner.Children.Add(upperLeftHorizontal);
                corner.Children.Add(upperLeftVertical);
                corner.Children.Add(upperRightHorizontal);
                corner.Children.Add(upperRightVertical);
                corner.Children.Add(lowerHorizontal);
                corner.Children.Add(lowerVertical);
                corner.Children.Add(lowerRightHorizontal);
                corner.Children.Add(lowerRightVertical);
                // Nonzero keeps the square where a corner's two arms overlap filled; an even-odd
                // rule would leave it empty.
                corner.FillRule = FillRule.Nonzero;
                // Assigning a new group redraws all eight pieces at once.
                corners.Data = corner;

            }

        }
    }
}
