/*
 * Draws a one-pixel diagonal cross at a normalized point of the element, sized by Diameter and
 * coloured by Stroke, redrawing whenever either property changes.
 */
using CommonPoint = SyreVan.Common.Point;

namespace SyreVan.EyeGaze.Desktop.UI.Views
{
    using System.Windows;
    using System.Windows.Media;

    public class EyeGazeMonitorIndicator: FrameworkElement
	{
        public static readonly DependencyProperty CentreProperty = DependencyProperty.Register(
			nameof(Centre),
			typeof (CommonPoint),
			typeof (EyeGazeMonitorIndicator),
			new FrameworkPropertyMetadata(default(CommonPoint), FrameworkPropertyMetadataOptions.AffectsRender)
		);
		public static readonly DependencyProperty DiameterProperty = DependencyProperty.Register(
			nameof(Diameter),
			typeof (double),
			typeof (EyeGazeMonitorIndicator),
			new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender)
			);
		public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register(
			nameof(Stroke),
			typeof (Brush),
			typeof (EyeGazeMonitorIndicator),
			new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.AffectsRender)
		);
		/// <summary>
		/// Visibility defaults to Collapsed for this type, so the cross stays hidden until set
		/// visible, and a change triggers a redraw.
		/// </summary>
		static EyeGazeMonitorIndicator()
		{
		    VisibilityProperty.AddOwner(typeof (EyeGazeMonitorIndicator), 
				new FrameworkPropertyMetadata(
					Visibility.Collapsed, 
					FrameworkPropertyMetadataOptions.AffectsRender)
				);
        }
		protected override void OnRender(DrawingContext drawingContext)
		{
			// Each arm reaches 1.5 × Diameter × ActualWidth from the centre on both axes, so
			// Diameter 0.05 in a 200-wide element gives 15 px each way.
			var length = Diameter*ActualWidth*1.5;
			// Centre is normalized, 0 to 1, and scaled separately by width and height.
			var p = new Point(Centre.X*ActualWidth, Centre.Y*ActualHeight);
			drawingContext.DrawLine(new Pen(Stroke, 1.0), 
				new Point(p.X - length, p.Y - length), 
				new Point(p.X + length, p.Y + length)
			);
			drawingContext.DrawLine(new Pen(Stroke, 1.0), 
				new Point(p.X + length, p.Y - length), 
				new Point(p.X - length, p.Y + length)
			);
		}
		public CommonPoint Centre
		{
			get => (CommonPoint)GetValue(CentreProperty);
            set => SetValue(CentreProperty, value);
        }
		public double Diameter
		{
			get => (double)GetValue(DiameterProperty);
            set => SetValue(DiameterProperty, value);
        }
		public Brush Stroke
		{
			get => (Brush)GetValue(StrokeProperty);
            set => SetValue(StrokeProperty, value);
        }
	}
}
