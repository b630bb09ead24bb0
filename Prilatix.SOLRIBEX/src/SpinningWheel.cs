/*
 * Draws a ring-shaped progress indicator from two arcs, a foreground and a background, inside a
 * 3×3 template grid, and spins both arcs with a timer. Each dependency property feeds a cached
 * field. Sector sets the swept angle, LineWidth and size changes redraw the arcs through
 * updateCirularProgress, the content-alignment properties choose a grid cell through alignContent,
 * and Status starts or stops the timer. OnApplyTemplate must run first: it finds the named
 * template parts, wires Loaded, Unloaded and SizeChanged, and creates the 10 ms timer. Until then
 * the redraw and timer paths return early. Each tick adds Speed to a shared rotation angle that
 * both arcs' RotateTransforms use.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;

namespace Prilatix.SOLRIBEX
{
    /* Angular Progress Control */

    public class SpinningWheel : Control
    {
        /// <summary>
        /// Registered under the name "Sector" with a default of 0, this backs the Sector property,
        /// and its callback recomputes the swept angle.
        /// </summary>
        public static readonly DependencyProperty PercentageProperty;
        public static readonly DependencyProperty SpeedProperty;
        public static readonly DependencyProperty LineWidthProperty;
        public static readonly DependencyProperty StatusProperty;
        public static readonly DependencyProperty HorizontalContentAlignmentProperty;
        public static readonly DependencyProperty VerticalContentAlignmentProperty;

        /// <summary>
        /// Template parts found by name in OnApplyTemplate; they stay null until a template has
        /// been applied.
        /// </summary>
        private Grid                    m_gridContainer;
        private ArcSegment              m_arcSegmentFg;
        private ArcSegment              m_arcSegmentBg;
        private PathFigure              m_pathFigureFg;
        private PathFigure              m_pathFigureBg;
        private RotateTransform         m_rotateFg;
        private RotateTransform         m_rotateBg;
        /// <summary>
        /// Side of the square the ring is drawn in; MeasureOverride and onSizeChanged always set
        /// width and height to the same value.
        /// </summary>
        private Size                    m_size;
        /// <summary>
        /// Foreground sweep in degrees, kept as Sector % 360, so 450 gives 90. A negative Sector
        /// stays negative because C# % keeps the sign.
        /// </summary>
        private double                  m_dAngle;
        /// <summary>
        /// Accumulated rotation applied to both arcs; it grows on every tick and is never wrapped.
        /// </summary>
        private double                  m_dRotAngle;
        /// <summary>
        /// Grid cell index, 0 to 2, that holds the two paths; the zero default matches Left and
        /// Top.
        /// </summary>
        private int                     m_iCurrentColumn;
        private int                     m_iCurrentRow;
        private DispatcherTimer         m_animationTimer;
        /// <summary>
        /// Mirror of Status that is read on each timer tick.
        /// </summary>
        private SpinningWheelStatus     m_runningStat;
        
        /* Properties */

        static SpinningWheel()
        {
            PercentageProperty = DependencyProperty.Register("Sector", typeof(double), typeof(SpinningWheel),
                new FrameworkPropertyMetadata((double)0, new PropertyChangedCallback(OnValueChanged)));

            SpeedProperty = DependencyProperty.Register("Speed", typeof(double), typeof(SpinningWheel),
                new FrameworkPropertyMetadata((double)3));

            LineWidthProperty = DependencyProperty.Register("LineWidth", typeof(double), typeof(SpinningWheel), 
                new FrameworkPropertyMetadata((double)3, new PropertyChangedCallback(onLineWidthChanged)));

            // No default is given, so Status starts at the enum's zero value. The callback does
            // not run for that default, and the field also starts at zero.
            StatusProperty = DependencyProperty.Register("Status", typeof(SpinningWheelStatus), typeof(SpinningWheel),
                new FrameworkPropertyMetadata(new PropertyChangedCallback(onStatusChanged)));

            // Without explicit defaults these start at Left and Top, the zero values of the enums,
            // which match the zero-initialized row and column fields.
            HorizontalContentAlignmentProperty = DependencyProperty.Register("HorizontalContentAlignment", 
                typeof(HorizontalAlignment), typeof(SpinningWheel), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnHorizontalContentAlignmentChanged)));

            VerticalContentAlignmentProperty = DependencyProperty.Register("VerticalContentAlignment",
                typeof(VerticalAlignment), typeof(SpinningWheel), new FrameworkPropertyMetadata(new PropertyChangedCallback(OnVerticalContentAlignmentChanged)));

            // Points the default style key at this type so the theme style supplies the template
            // with the named parts.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SpinningWheel),
                new FrameworkPropertyMetadata(typeof(SpinningWheel)));
        }

        public double Sector
        {
            get { return (double)GetValue(SpinningWheel.PercentageProperty); }
            set { SetValue(SpinningWheel.PercentageProperty, value); }
        }

        public double Speed
        {
            get { return (double)GetValue(SpinningWheel.SpeedProperty); }
            set { SetValue(SpinningWheel.SpeedProperty, value); }
        }

        /// <summary>
        /// Wraps the new Sector into m_dAngle (for example 370 becomes 10) and redraws. Before a
        /// template exists, the redraw returns without drawing anything.
        /// </summary>
        private static void OnValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as SpinningWheel).m_dAngle = (sender as SpinningWheel).Sector % 360;
            (sender as SpinningWheel).updateCirularProgress();
        }

        public double LineWidth
        {
            get { return (double)GetValue(SpinningWheel.LineWidthProperty); }
            set { SetValue(SpinningWheel.LineWidthProperty, value); }
        }

        private static void onLineWidthChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as SpinningWheel).updateCirularProgress();
        }

        public SpinningWheelStatus Status
        {
            get { return (SpinningWheelStatus)GetValue((SpinningWheel.StatusProperty)); }
            set { SetValue(SpinningWheel.StatusProperty, value); }
        }

        /// <summary>
        /// Stores the new status. Before OnApplyTemplate the timer is null, so only the field
        /// changes and the next tick acts on it.
        /// </summary>
        private static void onStatusChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as SpinningWheel).m_runningStat = (SpinningWheelStatus) args.NewValue;

            if((sender as SpinningWheel).m_animationTimer == null)
            {
                return;
            }

            // Only Running starts the timer; every other value stops it.
            if((SpinningWheelStatus)args.NewValue == SpinningWheelStatus.Running)
            {
                (sender as SpinningWheel).m_animationTimer.Start();
            }
            else
            {
                (sender as SpinningWheel).m_animationTimer.Stop();
            }
        }

        public HorizontalAlignment HorizontalContentAlignment
        {
            get { return (HorizontalAlignment)GetValue(SpinningWheel.HorizontalContentAlignmentProperty); }
            set { SetValue(SpinningWheel.HorizontalContentAlignmentProperty, value); }
        }

        private static void OnHorizontalContentAlignmentChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args) 
        {
            SpinningWheel spinningWheel = sender as SpinningWheel;
            // Stretch and any other unmapped value leave the column unchanged, but the layout is
            // still reapplied.
            switch ((HorizontalAlignment) args.NewValue)
            {
                case HorizontalAlignment.Left:
                    spinningWheel.m_iCurrentColumn = 0;
                    break;
                case HorizontalAlignment.Center:
                    spinningWheel.m_iCurrentColumn = 1;
                    break;
                case HorizontalAlignment.Right:
                    spinningWheel.m_iCurrentColumn = 2;
                    break;
            }
            spinningWheel.alignContent();
        }

        public VerticalAlignment VerticalContentAlignment
        {
            get { return (VerticalAlignment)GetValue(SpinningWheel.VerticalContentAlignmentProperty); }
            set { SetValue(SpinningWheel.VerticalContentAlignmentProperty, value); }
        }

        private static void OnVerticalContentAlignmentChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            SpinningWheel spinningWheel = sender as SpinningWheel;
            // Stretch leaves the row unchanged, as in the horizontal case.
            switch ((VerticalAlignment)args.NewValue)
            {
                case VerticalAlignment.Top:
                    (sender as SpinningWheel).m_iCurrentRow = 0;
                    break;
                case VerticalAlignment.Center:
                    (sender as SpinningWheel).m_iCurrentRow = 1;
                    break;
                case VerticalAlignment.Bottom:
                    (sender as SpinningWheel).m_iCurrentRow = 2;
                    break;
            }
            spinningWheel.alignContent();
        }
        
        /// <summary>
        /// The handlers are removed before they are added, so applying a template more than once
        /// never subscribes them twice.
        /// </summary>
        public override void OnApplyTemplate()
        {
            if(Template != null)
            {
                m_dAngle    =  Sector % 360;
                m_dRotAngle =  0;        

                m_gridContainer = Template.FindName("Container", this) as Grid;
                this.SizeChanged -= onSizeChanged;
                this.SizeChanged += onSizeChanged;
                this.Unloaded -= onUnloaded;
                this.Unloaded += onUnloaded;
                this.Loaded -= onLoaded;
                this.Loaded += onLoaded;

                m_arcSegmentFg = Template.FindName("arcSegmentFg", this) as ArcSegment;
                m_pathFigureFg = Template.FindName("pathFigureFg", this) as PathFigure;

                m_arcSegmentBg = Template.FindName("arcSegmentBg", this) as ArcSegment;
                m_pathFigureBg = Template.FindName("pathFigureBg", this) as PathFigure;

                m_rotateBg = Template.FindName("rotateBg", this) as RotateTransform;
                m_rotateFg = Template.FindName("rotateFg", this) as RotateTransform;
                
                // Width and Height are NaN when not set explicitly; MeasureOverride and
                // onSizeChanged replace this value with a square size later.
                m_size = new Size(Width, Height);
                alignContent();

                // An earlier timer is stopped and unhooked so it cannot keep rotating alongside
                // the new one.
                if (m_animationTimer != null)
                {
                    m_animationTimer.Stop();
                    m_animationTimer.Tick -= onAnimationTimer;
                }
                m_animationTimer = new DispatcherTimer();
                m_animationTimer.Interval = TimeSpan.FromMilliseconds(10);
                m_animationTimer.Tick += onAnimationTimer;
                m_animationTimer.Start();

            }

            base.OnApplyTemplate();            
        }

        /// <summary>
        /// Requests a square whose side is the smaller available dimension, so 200×80 gives 80×80.
        /// One infinite side yields the finite one, and two infinite sides fall back to 30×30.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            m_size.Height = m_size.Width = availableSize.Height <= availableSize.Width ? availableSize.Height : availableSize.Width;
            if (double.IsInfinity(m_size.Height))
            {
                m_size.Height   = 30;
                m_size.Width    = 30;
            }
            return (new Size(m_size.Width, m_size.Height));
        }


        /// <summary>
        /// Pauses rotation while the control is out of the visual tree; onLoaded restarts the
        /// timer.
        /// </summary>
        private void onUnloaded(object sender, RoutedEventArgs e)
        {
            if (m_animationTimer != null)
                m_animationTimer.Stop();
        }

        private void onLoaded(object sender, RoutedEventArgs e)
        {
            // As in OnApplyTemplate, a Ready status stops the timer on the first tick.
            if (m_animationTimer != null)
                m_animationTimer.Start();
        }

        /// <summary>
        /// Keeps the square side equal to the smaller actual dimension, then redraws the arcs at
        /// the new radius.
        /// </summary>
        private void onSizeChanged(object sender, SizeChangedEventArgs e)
        {
            m_size.Height = m_size.Width = e.NewSize.Height <= e.NewSize.Width ? e.NewSize.Height : e.NewSize.Width;
            updateCirularProgress();
        }

        /// <summary>
        /// Under Ready, the first tick after any start stops the timer. Otherwise each 10 ms tick
        /// turns both arcs by Speed % 360, so the default Speed of 3 gives 3° per tick.
        /// </summary>
        private void onAnimationTimer(object sender, EventArgs e)
        {
            if(m_runningStat == SpinningWheelStatus.Ready && m_animationTimer.IsEnabled)
            {
                m_animationTimer.Stop();
            }
            else
            {
                m_dRotAngle         += Speed % 360;

                m_rotateBg.Angle    = m_dRotAngle;
                m_rotateFg.Angle    = m_dRotAngle;
            }
        }

        /// <summary>
        /// Rebuilds both arc geometries from m_size, LineWidth and m_dAngle. It returns before the
        /// template parts exist.
        /// </summary>
        private void updateCirularProgress()
        {
            if (null == Template || null == m_arcSegmentFg)
                return;

            alignContent();

            // The stroke is centred on the path, so the radius is inset by half the line width.
            // With side 80 and LineWidth 4, the radius is 38, the offset is (2,2), and the centre
            // is (40,40).
            double radius       = m_size.Width / 2 - LineWidth / 2;
            if (radius < 0)
            {
                radius = 0;
            }
            Point offset        = new Point(LineWidth/2, LineWidth/2);
            double sweepAngle   = m_dAngle;
            Point arcP1         = ComputeCartesianCoordinate(sweepAngle, radius, offset);
            // Start point at twelve o'clock, (40,2) in the example above.
            Point arcP0         = new Point(radius + offset.X, offset.Y);
            // At a near-full sweep the end point almost meets the start, so it is moved 0.01 to
            // the left to keep the two points apart.
            if (sweepAngle >= 359)
                arcP1.X -= 0.01;

            // The foreground is the large arc only when it sweeps more than half the circle. The
            // background covers the rest and is therefore large when the sweep is under 180, so a
            // 90° sweep leaves a 270° background.
            m_arcSegmentFg.IsLargeArc   = sweepAngle > 180;
            m_pathFigureFg.StartPoint   = arcP0;
            m_arcSegmentFg.SweepDirection = SweepDirection.Clockwise;
            m_arcSegmentFg.Point        = arcP1;            
            m_arcSegmentFg.Size         = new Size(radius, radius);

            m_arcSegmentBg.IsLargeArc   = sweepAngle < 180;
            // The background begins where the foreground ends and runs clockwise back to just left
            // of the top point. The 0.01 shift keeps its start and end apart when the sweep is 0.
            m_pathFigureBg.StartPoint   = arcP1;
            m_arcSegmentBg.SweepDirection = SweepDirection.Clockwise;
            arcP1                       = arcP0;
            arcP1.X                     -= 0.01;
            m_arcSegmentBg.Point        = arcP1;
            m_arcSegmentBg.Size         = new Size(radius, radius);        
        }

        /// <summary>
        /// Subtracting 90 puts 0° at twelve o'clock, and because screen y grows downward, larger
        /// angles move clockwise. With radius 38 and offset (2,2), 90° gives (78,40), which is
        /// three o'clock.
        /// </summary>
        private Point ComputeCartesianCoordinate(double angle, double radius, Point offset)
        {
            // convert to radians  
            double angleRad = (Math.PI / 180.0) * (angle - 90);

            double x = radius * Math.Cos(angleRad) + radius + offset.X;
            double y = radius * Math.Sin(angleRad) + radius + offset.Y;

            return (new Point(x, y));
        }
        /// <summary>
        /// When the control is wider than tall, or square, the ring's column is Auto and the other
        /// two columns are Star. The spare width then splits between the other columns, which
        /// places the ring left, centre or right, while its row takes the full height. A taller
        /// control swaps the two roles.
        /// </summary>
        private void alignContent() 
        {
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

        /// <summary>
        /// Returns until progressPathBg resolves to a Path. It puts both paths in the chosen
        /// column, gives that column the requested type and the others the complement. For example,
        /// column 1 with Auto gives c1 Star, c2 Auto and c3 Star.
        /// </summary>
        private void setColumnDefintions(int columnNumber, GridUnitType type)
        {
            if (null == Template)
                return;

            if (!(Template.FindName("progressPathBg", this) is Path))
            {
                return;
            }

            GridUnitType complementaryType = type == GridUnitType.Star ? GridUnitType.Auto : GridUnitType.Star;

            (Template.FindName("progressPathBg", this) as Path).SetValue(Grid.ColumnProperty, columnNumber);
            (Template.FindName("progressPathFg", this) as Path).SetValue(Grid.ColumnProperty, columnNumber);

            (Template.FindName("c1", this) as ColumnDefinition).Width = new GridLength(1.0, columnNumber == 0 ? type : complementaryType);
            (Template.FindName("c2", this) as ColumnDefinition).Width = new GridLength(1.0, columnNumber == 1 ? type : complementaryType);
            (Template.FindName("c3", this) as ColumnDefinition).Width = new GridLength(1.0, columnNumber == 2 ? type : complementaryType);
        }
        /// <summary>
        /// Works like setColumnDefintions but for rows r1 to r3 and the Grid.Row of both paths.
        /// </summary>
        private void setRowDefintions(int rowNumber, GridUnitType type)
        {
            if (null == Template)
                return;

            if (!(Template.FindName("progressPathBg", this) is Path))
            {
                return;
            }

            GridUnitType complementaryType = type == GridUnitType.Star ? GridUnitType.Auto : GridUnitType.Star;

            (Template.FindName("progressPathBg", this) as Path).SetValue(Grid.RowProperty, rowNumber);
            (Template.FindName("progressPathFg", this) as Path).SetValue(Grid.RowProperty, rowNumber);

            (Template.FindName("r1", this) as RowDefinition).Height = new GridLength(1.0, rowNumber == 0 ? type : complementaryType);
            (Template.FindName("r2", this) as RowDefinition).Height = new GridLength(1.0, rowNumber == 1 ? type : complementaryType);
            (Template.FindName("r3", this) as RowDefinition).Height = new GridLength(1.0, rowNumber == 2 ? type : complementaryType);
        }
    }
}
