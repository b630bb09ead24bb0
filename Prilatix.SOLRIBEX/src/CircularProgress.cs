using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Prilatix.SOLRIBEX
{
    /// <summary>
    /// Represents an SOLRIBEX Control that can display the progress as a circular Path.  
    /// </summary>
    public class CircularProgress : ProgressBar
    {
        #region Private Variables
        // a reference from the code behind to the Grid placed inside the ControlTemplate. 
        private System.Windows.Controls.Grid m_gridContainer;
        // a reference from the code behind to the ArcSegment placed inside the ControlTemplate.
        private System.Windows.Media.ArcSegment m_arcSegmentFg;
        // a reference from the code behind to the ArcSegment placed inside the ControlTemplate.
        private System.Windows.Media.ArcSegment m_arcSegmentBg;
        // a reference from the code behind to the PathFigure placed inside the ControlTemplate.
        private System.Windows.Media.PathFigure m_pathFigureFg;
        // a reference from the code behind to the PathFigure placed inside the ControlTemplate.
        private System.Windows.Media.PathFigure m_pathFigureBg;
        // a reference from the code behind to the Size of the <see cref="CircularProgress"/>.
        private System.Windows.Size m_size;
        // a reference from the code behind to the Angle of the progress.
        private double m_dAngle;
        // a reference from the code behind to the ContentPresenter placed inside the ControlTemplate.
        private System.Windows.Controls.ContentPresenter m_content;
        // status of the <see cref="CircularProgress"/>.
        private ErrorStates m_errorState;
        // object containing the current Icon displayed when not on <see cref="ErrorStates.Normal"/>
        private Object m_objIcon;
        // current position of the Content in the grid.
        private int m_iCurrentColumn;
        // current position of the Content in the grid.
        private int m_iCurrentRow;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes an instance of the <see cref="CircularProgress"/> class.
        /// </summary>
        static CircularProgress()
        {
            // Without this override the control would keep the base ProgressBar style; the key
            // points the default style lookup at this type.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(CircularProgress), new FrameworkPropertyMetadata(typeof(CircularProgress)));
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Identifies the <see cref="Value"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty PercentageProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(CircularProgress), new FrameworkPropertyMetadata(0.0, OnValueChanged));

        /// <summary>
        /// Gets or sets the value of the progress.
        /// </summary>
        public double Value
        {
            get { return (double)GetValue(PercentageProperty); }
            set { SetValue(PercentageProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="TextBrush"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty TextBrushProperty =
            DependencyProperty.Register("TextBrush", typeof(Brush), typeof(CircularProgress));

        /// <summary>
        /// Gets or sets a brush that describes the color of value progress text.
        /// </summary>
        public Brush TextBrush
        {
            get { return (Brush)GetValue(TextBrushProperty); }
            set { SetValue(TextBrushProperty, value); }
        }


        /// <summary>
        /// Identifies the <see cref="StatusOkBrush"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty StatusOkBrushProperty =
            DependencyProperty.Register("StatusOkBrush", typeof(Brush), typeof(CircularProgress));

        /// <summary>
        /// Gets or sets a brush that describes the color of value progress bar when status is OK.
        /// </summary>
        public Brush StatusOkBrush
        {
            get { return (Brush)GetValue(StatusOkBrushProperty); }
            set { SetValue(StatusOkBrushProperty, value); }
        }
        /// <summary>
        /// Identifies the <see cref="StatusErrorBrush"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty StatusErrorBrushProperty =
           DependencyProperty.Register("StatusErrorBrush", typeof(Brush), typeof(CircularProgress));

        /// <summary>
        /// Gets or sets a brush that  describes the color of value progress bar when status is ERROR.
        /// </summary>
        public Brush StatusErrorBrush
        {
            get { return (Brush)GetValue(StatusErrorBrushProperty); }
            set { SetValue(StatusErrorBrushProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="StatusWarningBrush"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty StatusWarningBrushProperty =
           DependencyProperty.Register("StatusWarningBrush", typeof(Brush), typeof(CircularProgress));

        /// <summary>
        /// Gets or sets a brush that  describes the color of value progress bar when status is WARNING.
        /// </summary>
        public Brush StatusWarningBrush
        {
            get { return (Brush)GetValue(StatusWarningBrushProperty); }
            set { SetValue(StatusWarningBrushProperty, value); }
        }

        //onChange callback for the Value dependency property
        private static void OnValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as CircularProgress).m_dAngle = (sender as CircularProgress).Value * 360 / 100; //360 for circular progress degree, 100 for percentage
            (sender as CircularProgress).updateCirularProgress();
        }

        /// <summary>
        /// Identifies the <see cref="LineWidth"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty LineWidthProperty =
            DependencyProperty.Register("LineWidth", typeof(double), typeof(CircularProgress), new FrameworkPropertyMetadata(3.0, onLineWidthChanged));

        /// <summary>
        /// Gets or sets the width of the progress circle.
        /// </summary>
        public double LineWidth
        {
            get { return (double)GetValue(LineWidthProperty); }
            set { SetValue(LineWidthProperty, value); }
        }

        //onChange callback for the LineWidth dependency property
        private static void onLineWidthChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as CircularProgress).updateCirularProgress();
        }

        /// <summary>
        /// Identifies the <see cref="IconFactor"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IconFactorProperty =
            DependencyProperty.Register("IconFactor", typeof(double), typeof(CircularProgress), new FrameworkPropertyMetadata(0.5, onIconFactorChanged));

        /// <summary>
        /// Gets or sets the ratio between the icon and the <see cref="CircularProgress"/> when <see cref="Status"/> is not <see cref="ErrorStates.Normal"/>.
        /// </summary>
        public double IconFactor
        {
            get { return (double)GetValue(IconFactorProperty); }
            set { SetValue(IconFactorProperty, value); }
        }

        //onChange callback for the IconFactor dependency property
        private static void onIconFactorChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as CircularProgress).applyIconSize();
        }

        /// <summary>
        /// Identifies the <see cref="IconOk"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IconOkProperty =
          DependencyProperty.Register("IconOk", typeof(string), typeof(CircularProgress), new FrameworkPropertyMetadata("Common.Icon.Ok", onIconChanged));

        /// <summary>
        /// Gets or sets the ResourceKey of the icon blended when <see cref="Status"/> is <see cref="ErrorStates.Ok"/>.
        /// </summary>
        public string IconOk
        {
            get { return (string)GetValue(IconOkProperty); }
            set { SetValue(IconOkProperty, value); }
        }
        /// <summary>
        /// Identifies the <see cref="IconError"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IconErrorProperty =
          DependencyProperty.Register("IconError", typeof(string), typeof(CircularProgress), new FrameworkPropertyMetadata("Common.Icon.Error", onIconChanged));

        /// <summary>
        /// Gets or sets the ResourceKey of the icon blended when <see cref="Status"/> is <see cref="ErrorStates.Error"/>.
        /// </summary>
        public string IconError
        {
            get { return (string)GetValue(IconErrorProperty); }
            set { SetValue(IconErrorProperty, value); }
        }
        /// <summary>
        /// Identifies the <see cref="IconWarning"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IconWarningProperty =
          DependencyProperty.Register("IconWarning", typeof(string), typeof(CircularProgress), new FrameworkPropertyMetadata("Common.Icon.Warning", onIconChanged));

        /// <summary>
        /// Gets or sets the ResourceKey of the icon blended when <see cref="Status"/> is <see cref="ErrorStates.Warning"/>.
        /// </summary>
        public string IconWarning
        {
            get { return (string)GetValue(IconWarningProperty); }
            set { SetValue(IconWarningProperty, value); }
        }

        //onChange callback for the Icon dependency property
        private static void onIconChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as CircularProgress).applyStatus();

        }

        /// <summary>
        /// Identifies the <see cref="Status"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty StatusProperty =
            DependencyProperty.Register("Status", typeof(ErrorStates), typeof(CircularProgress), 
            new FrameworkPropertyMetadata(new PropertyChangedCallback(onStatusChanged)));

        /// <summary>
        /// Gets or sets the current status of the <see cref="CircularProgress"/>.
        /// </summary>
        public ErrorStates Status
        {
            get { return (ErrorStates)GetValue(StatusProperty); }
            set { SetValue(StatusProperty, value); }
        }

        //onChange callback for the Status dependency property
        private static void onStatusChanged(DependencyObject sender, System.Windows.DependencyPropertyChangedEventArgs args)
        {
            (sender as CircularProgress).m_errorState = (ErrorStates)args.NewValue;
            // we recalculate the size of the icon display when state changed
            CircularProgress cp = sender as CircularProgress;
            cp.applyIconSize();
            cp.applyStatus();
        }

        #region Grid Alignment and Position of the content
        /// <summary>
        /// Identifies the <see cref="HorizontalContentAlignment"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty HorizontalContentAlignmentProperty =
           DependencyProperty.Register("HorizontalContentAlignment", typeof(HorizontalAlignment), typeof(CircularProgress),
           new FrameworkPropertyMetadata(new PropertyChangedCallback(OnHorizontalContentAlignmentChanged)));
        /// <summary>
        /// Gets or sets the HorizontalAlignment of the content inside the <see cref="CircularProgress"/>. 
        /// </summary>
        public HorizontalAlignment HorizontalContentAlignment
        {
            get { return (HorizontalAlignment)GetValue(HorizontalContentAlignmentProperty); }
            set { SetValue(HorizontalContentAlignmentProperty, value); }
        }

        
        private static void OnHorizontalContentAlignmentChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            CircularProgress cp = sender as CircularProgress;
            switch ((HorizontalAlignment)args.NewValue)
            {
                case HorizontalAlignment.Left:
                    cp.m_iCurrentColumn = 0;
                    break;
                case HorizontalAlignment.Center:
                    cp.m_iCurrentColumn = 1;
                    break;
                case HorizontalAlignment.Right:
                    cp.m_iCurrentColumn = 2;
                    break;
            }
            cp.alignContent();

        }

        /// <summary>
        /// Identifies the <see cref="VerticalContentAlignment"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty VerticalContentAlignmentProperty =
          DependencyProperty.Register("VerticalContentAlignment", typeof(VerticalAlignment), typeof(CircularProgress),
          new FrameworkPropertyMetadata(new PropertyChangedCallback(OnVerticalContentAlignmentChanged)));

        /// <summary>
        /// Gets or sets the VerticalAlignment of the content inside the <see cref="CircularProgress"/>. 
        /// </summary>
        public VerticalAlignment VerticalContentAlignment
        {
            get { return (VerticalAlignment)GetValue(VerticalContentAlignmentProperty); }
            set { SetValue(VerticalContentAlignmentProperty, value); }
        }

        private static void OnVerticalContentAlignmentChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            CircularProgress cp = sender as CircularProgress;
            switch ((VerticalAlignment)args.NewValue)
            {
                case VerticalAlignment.Top:
                    cp.m_iCurrentRow = 0;
                    break;
                case VerticalAlignment.Center:
                    cp.m_iCurrentRow = 1;
                    break;
                case VerticalAlignment.Bottom:
                    cp.m_iCurrentRow = 2;
                    break;
            }
            cp.alignContent();
        }
        #endregion
        #endregion

        #region Overridable Handlers

        #region OnApplyTemplate
        /// <summary>
        /// Called when the ControlTemplate is applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            if (Template != null)
            {
                // Value is taken as a percentage: 25 gives 25 * 360 / 100 = 90 degrees. Values
                // above 100 are not clamped here.
                m_dAngle = Value * 360 / 100; //360 for circular progress degree, 100 for percentage

                // These lookups give null when the template has no part of that name, and later
                // code dereferences m_content and the arc parts without checking.
                m_content = Template.FindName("contentPresenter", this) as System.Windows.Controls.ContentPresenter; 
                m_gridContainer = Template.FindName("Container", this) as System.Windows.Controls.Grid;
                // A handler from an earlier template is removed first, so it runs once.
                SizeChanged -= onSizeChanged;
                SizeChanged += onSizeChanged;

                m_arcSegmentFg = Template.FindName("arcSegmentFg", this) as ArcSegment;
                m_pathFigureFg = Template.FindName("pathFigureFg", this) as PathFigure;
                m_arcSegmentBg = Template.FindName("arcSegmentBg", this) as ArcSegment;
                m_pathFigureBg = Template.FindName("pathFigureBg", this) as PathFigure;

                // we are initializing the size with width & hieght values of the control
                m_size = new Size(Width, Height);
                // Normal status shows the numeric percentage; any other status shows the icon last
                // resolved by applyStatus.
                if (m_errorState == ErrorStates.Normal)
                {
                    m_content.Content = Value.ToString() + "%"; 
                }
                else
                {
                    m_content.Content = m_objIcon;
                }
                alignContent();
            }
            base.OnApplyTemplate();
        }
        #endregion
        #region OnMeasureOverride
        protected override Size MeasureOverride(Size availableSize)
        {
            // we want our circular progress to respect the ratio of height and width
            m_size.Height = m_size.Width = availableSize.Height <= availableSize.Width ? availableSize.Height : availableSize.Width;
            // on first loading, the Size we recieve will always be infinity so we calculate the location
            // with a predefined value for the height and width. 
            if (double.IsInfinity(m_size.Height)) 
            {
                m_size.Height = 100 ;
                m_size.Width = 100;
            }

            return new Size(m_size.Width, m_size.Height);
        }
        #endregion
        #endregion

        #region Private Methods

        // if we change size, we wan't to update the Size, the icon size and the progress location.
        //
        private void onSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // we want our circular progress to respect the ratio of height and width
            m_size.Height = m_size.Width = e.NewSize.Height <= e.NewSize.Width ? e.NewSize.Height : e.NewSize.Width;
            // The icon size comes from m_size, so it is refreshed before the arcs are redrawn.
            applyIconSize();
            updateCirularProgress();
        }

        // we update the Value of the the circular progress if we change value.
        // we create and update a new arc describing the percentage value.
        // we also add text in the middle when we change value  
        private void updateCirularProgress()
        {
            // Callbacks can run before OnApplyTemplate has stored the parts, so the update stops
            // until they exist.
            if (Template == null)
            {
                return;
            }
            if (m_content == null)
            {
                return;
            }
            alignContent();
            // if we dont have an Error we update the text displayed in the middle of the control
            // to the progress value i.e. 35% 
            //
            if (m_errorState == ErrorStates.Normal)
            {
                // The shown text is rounded, for example 35.6 shows "36%", while the arc uses the
                // unrounded angle.
                m_content.Content = (Math.Round(Value)).ToString() + "%";
            }

                 // Our progress Path is created with two arcs 
                 //          the first arc is the progress value and 
                 //          the second arc comlete the circle
                 //
                 // we calculate the radius  size and then we set the starting point of the  arc 
                 //
            double dRadius = m_size.Width / 2 - LineWidth / 2;
            Point centerPoint = new Point(LineWidth / 2, LineWidth / 2);

                 // we save in a new variable the angle of our progress
                 //
            double dLocalAngle = m_dAngle;

                 // the Cartesien coordinates of the angles is calculated using trigonometry and the radius from the angle 
                 //
            Point cp = ComputeCartesianCoordinate(dLocalAngle, dRadius, centerPoint);
            // The arc starts at the top of the circle: x is the centre, y is the top edge inset by
            // half the stroke.
            Point startingPoint = new Point(dRadius + centerPoint.X, centerPoint.Y);

                 // if the angle of our first Arc is close to 360 we make a small change to maintain a closed path 
                 //
            if (dLocalAngle >= 359)
            {
                cp.X -= 0.01;
            }
                 // we change the angle of our Arc we also define the orientation
                 //
            m_arcSegmentFg.IsLargeArc = (dLocalAngle > 180.0);
            m_pathFigureFg.StartPoint = startingPoint;
            m_arcSegmentFg.SweepDirection = System.Windows.Media.SweepDirection.Clockwise;
            m_arcSegmentFg.Point = cp;

                // we change the size of the radius
                //
            m_arcSegmentFg.Size = new Size(dRadius, dRadius);

                // we calculate the background Arc which completes the circle
                //
            m_arcSegmentBg.IsLargeArc = (m_dAngle < 180.0);
            m_pathFigureBg.StartPoint = cp;
            m_arcSegmentBg.SweepDirection = System.Windows.Media.SweepDirection.Clockwise;
            cp = startingPoint;
            // The background ends just short of the start point for the same reason as the
            // progress arc: equal end points would draw no arc.
            cp.X -= 0.01;

                // we change point and radius size
                //
            m_arcSegmentBg.Point = cp;
            m_arcSegmentBg.Size = new Size(dRadius, dRadius);
        }

		// we calculate the Cartesien coordinated

		private Point ComputeCartesianCoordinate(double angle, double radius, Point offset)
        {
            // convert to radians
            double angleRad = (Math.PI / 180.0) * (angle - 90.0);

            double x = radius * Math.Cos(angleRad) + radius + offset.X;
            double y = radius * Math.Sin(angleRad) + radius + offset.Y;

            return new Point(x, y);
        } 

        private void alignContent()
        {
            // On a wide control the content column is Auto sized and its row Star; on a tall one
            // the reverse, so the square path sits in the cell chosen by the alignment.
            if (ActualHeight <= ActualWidth)
            {
                setColumnDefintions(m_iCurrentColumn, GridUnitType.Auto);
                setRowDefintions(m_iCurrentRow, GridUnitType.Star);
            }
            else
            {
                setColumnDefintions(m_iCurrentColumn, GridUnitType.Star);
                setRowDefintions(m_iCurrentRow, GridUnitType.Auto);
            }
        }

        private void setColumnDefintions(int columnNumber, GridUnitType type )
        {
            if (Template == null)
            {
                return;
            }
            // Without the named path the template is not this control's, so the grid is left
            // unchanged.
            if (!(Template.FindName("progressPathBg", this) is Path))
            {
                return;
            }
            // The content's column gets the given sizing and the two other columns the opposite,
            // so alignment Left with Auto puts the circle in an Auto column 0 between Star
            // columns.
            GridUnitType typeOpposite = type == GridUnitType.Star ? GridUnitType.Auto : GridUnitType.Star;

            ((Template.FindName("progressPathBg", this) as Path)).SetValue(Grid.ColumnProperty, columnNumber);
            ((Template.FindName("progressPathFg", this) as Path)).SetValue(Grid.ColumnProperty, columnNumber);
            ((Template.FindName("contentPresenter", this) as ContentPresenter)).SetValue(Grid.ColumnProperty, columnNumber);

            ((Template.FindName("c1", this) as ColumnDefinition)).Width = new GridLength(1, columnNumber == 0 ? type : typeOpposite);
            ((Template.FindName("c2", this) as ColumnDefinition)).Width = new GridLength(1, columnNumber == 1 ? type : typeOpposite);
            ((Template.FindName("c3", this) as ColumnDefinition)).Width = new GridLength(1, columnNumber == 2 ? type : typeOpposite);
        }

        private void setRowDefintions(int rowNumber, GridUnitType type)
        {
            if (Template == null)
            {
                return;
            }
            // Same template check as for the columns before any part is changed.
            if (!(Template.FindName("progressPathBg", this) is Path))
            {
                return;
            }

            GridUnitType typeOpposite = type == GridUnitType.Star ? GridUnitType.Auto : GridUnitType.Star;

            ((Template.FindName("progressPathBg", this) as Path)).SetValue(Grid.RowProperty, rowNumber);
            ((Template.FindName("progressPathFg", this) as Path)).SetValue(Grid.RowProperty, rowNumber);
            ((Template.FindName("contentPresenter", this) as ContentPresenter)).SetValue(Grid.RowProperty, rowNumber);

            ((Template.FindName("r1", this) as RowDefinition)).Height = new GridLength(1, rowNumber == 0 ? type : typeOpposite);
            ((Template.FindName("r2", this) as RowDefinition)).Height = new GridLength(1, rowNumber == 1 ? type : typeOpposite);
            ((Template.FindName("r3", this) as RowDefinition)).Height = new GridLength(1, rowNumber == 2 ? type : typeOpposite);
        }



        // we Calculate the icon size from the size and icon factor  
        // if there is an <see cref="ErrorStates"/>, the icon is visible so we resize it.
        private void applyIconSize()
        {
            if( Template != null && m_content != null)
                //if there is an <see cref="ErrorStates"/>, the icon is visible so we resize it.
            {
                // In Normal status the text may use the whole square; otherwise the icon is
                // limited to IconFactor of it, for example 0.5 of 100 gives 50.
                if (m_errorState == ErrorStates.Normal)
                {
                    m_content.MaxWidth = m_size.Width;
                    m_content.MaxHeight = m_size.Height;
                }
                else
                //if there is an <see cref="ErrorStates"/>, the icon is visible so we resize it.
                {
                    m_content.MaxWidth = m_size.Width * IconFactor;
                    m_content.MaxHeight = m_size.Height * IconFactor;
                }
            }
        }


        // we render the <see cref="CirularProgress"/> background depending on status
        // if the <see cref="ErrorStates"/> is not <see cref="ErrorStates.Normal"/> we display the icon corresponding 
        // to the <see cref="ErrorStates"/>
        private void applyStatus()
        {
            // Normal redraws the percentage and returns, so this default is never used as a
            // resource key; an undefined status value would look it up.
            string sRes = "Normal";
            switch(m_errorState)
            {
                case ErrorStates.Normal:
                    updateCirularProgress();
                    return;
                case ErrorStates.Warning:
                    sRes = IconWarning;
                    break;
                case ErrorStates.Ok:
                    sRes = IconOk;
                    break;
                case ErrorStates.Error:
                    sRes = IconError;
                    break;
                default:
                    break;
            }

                // Resources in scope take priority; when none is found the key is looked up in the
                // library's Commons.xaml, where an unknown key gives null content.
                m_objIcon = TryFindResource(sRes);
                if (m_objIcon != null)
                {
                    if (m_content != null)
                    {
                        m_content.Content = m_objIcon;
                    }
                }
                else
                {
                ResourceDictionary xaml1 = new ResourceDictionary();
                   xaml1.Source = new System.Uri("/Prilatix.SOLRIBEX;component/Common/Commons.xaml", System.UriKind.Relative);
                   m_objIcon = xaml1[sRes];
                    if (m_content != null)
                       {
                           m_content.Content = m_objIcon;
                       }
                }
            }
        #endregion

    }
}
