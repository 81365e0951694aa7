/*
 * Draws and edits a fan curve on a chart that maps temperature 0–100 to the X axis and fan percent
 * 0–100 to the Y axis. OnRender draws a 10×10 grid, a vertical line at SensorTemp, and the curve's
 * points joined by lines that run flat out to both edges. Pressing on a point starts a drag that
 * captures the mouse. Each move writes a checked point back into TargetCurve.Points, and when
 * capture ends the curve is saved. Most properties are added from CurveEditor, so they share its
 * property identifiers, and AxisX and AxisY are used here only to format the popup text.
 */
using BRIRILIO.Model.Controller.Fan;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace BRIRILIO.Controls.Fan;

public class CurveCanvas : Canvas
{
	/// <summary>
	/// AffectsRender means that assigning a different curve triggers a redraw. Edits inside the
	/// Points array do not, so OnMouseMove calls InvalidateVisual itself.
	/// </summary>
	public static readonly DependencyProperty TargetCurveProperty =
		CurveEditor.TargetCurveProperty.AddOwner(typeof(CurveCanvas), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

	public FanCurveModel TargetCurve
	{
		get { return (FanCurveModel)GetValue(TargetCurveProperty); }
		set { SetValue(TargetCurveProperty, value); }
	}

	public static readonly DependencyProperty SensorTempProperty =
		CurveEditor.SensorTempProperty.AddOwner(typeof(CurveCanvas), new FrameworkPropertyMetadata(default(double), FrameworkPropertyMetadataOptions.AffectsRender));

	public double SensorTemp
	{
		get { return (double)GetValue(SensorTempProperty); }
		set { SetValue(SensorTempProperty, value); }
	}

	public static readonly DependencyProperty AxisXProperty =
		CurveEditor.AxisXProperty.AddOwner(typeof(CurveCanvas));

	public CurveAxis AxisX
	{
		get { return (CurveAxis)GetValue(AxisXProperty); }
		set { SetValue(AxisXProperty, value); }
	}

	public static readonly DependencyProperty AxisYProperty =
		CurveEditor.AxisYProperty.AddOwner(typeof(CurveCanvas));

	public CurveAxis AxisY
	{
		get { return (CurveAxis)GetValue(AxisYProperty); }
		set { SetValue(AxisYProperty, value); }
	}

	public static readonly DependencyProperty BorderThicknessProperty =
		DependencyProperty.Register(
			"BorderThickness",
			typeof(double),
			typeof(CurveCanvas),
			new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender));

	public double BorderThickness
	{
		get { return (double)GetValue(BorderThicknessProperty); }
		set { SetValue(BorderThicknessProperty, value); }
	}

	public static readonly DependencyProperty PointLineThicknessProperty =
		DependencyProperty.Register(
			"PointLineThickness",
			typeof(double),
			typeof(CurveCanvas),
			new FrameworkPropertyMetadata(3.0, FrameworkPropertyMetadataOptions.AffectsRender));

	public double PointLineThickness
	{
		get { return (double)GetValue(PointLineThicknessProperty); }
		set { SetValue(PointLineThicknessProperty, value); }
	}

	public static readonly DependencyProperty BorderBrushProperty =
		DependencyProperty.Register(
			"BorderBrush",
			typeof(Brush),
			typeof(CurveCanvas),
			new FrameworkPropertyMetadata(Brushes.Gray, FrameworkPropertyMetadataOptions.AffectsRender));

	public Brush BorderBrush
	{
		get { return (Brush)GetValue(BorderBrushProperty); }
		set { SetValue(BorderBrushProperty, value); }
	}

	public static readonly DependencyProperty PointBrushProperty =
		DependencyProperty.Register(
			"PointBrush",
			typeof(Brush),
			typeof(CurveCanvas),
			new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.AffectsRender));

	public Brush PointBrush
	{
		get { return (Brush)GetValue(PointBrushProperty); }
		set { SetValue(PointBrushProperty, value); }
	}

	public static readonly DependencyProperty PointSizeProperty =
		DependencyProperty.Register(
			"PointSize",
			typeof(double),
			typeof(CurveCanvas),
			new FrameworkPropertyMetadata(5.0, FrameworkPropertyMetadataOptions.AffectsRender));

	public double PointSize
	{
		get { return (double)GetValue(PointSizeProperty); }
		set { SetValue(PointSizeProperty, value); }
	}

	public static readonly DependencyProperty TempLineBrushProperty =
		DependencyProperty.Register(
			"TempLineBrush",
			typeof(Brush),
			typeof(CurveCanvas),
			new FrameworkPropertyMetadata(Brushes.Gold, FrameworkPropertyMetadataOptions.AffectsRender));

	public Brush TempLineBrush
	{
		get { return (Brush)GetValue(TempLineBrushProperty); }
		set { SetValue(TempLineBrushProperty, value); }
	}

	/// <summary>
	/// The tooltip object is placed in the popup as its content whenever the property changes.
	/// </summary>
	public static readonly DependencyProperty PointTooltipProperty =
		CurveEditor.PointTooltipProperty.AddOwner(typeof(CurveCanvas), new PropertyMetadata(null, OnPointTooltipChanged));

	public CurveTooltip PointTooltip
	{
		get { return (CurveTooltip)GetValue(PointTooltipProperty); }
		set { SetValue(PointTooltipProperty, value); }
	}

	private static void OnPointTooltipChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		((CurveCanvas)d).OnPointTooltipChanged(e);
	}

	private void OnPointTooltipChanged(DependencyPropertyChangedEventArgs e)
	{
		_popup.Child = (UIElement)e.NewValue;
	}

	private readonly System.Windows.Controls.Primitives.Popup _popup;

	public CurveCanvas()
	{
		// Placement is relative to this canvas, so the offsets set in UpdatePopup are canvas
		// coordinates.
		_popup = new Popup
		{
			AllowsTransparency = true,
			PopupAnimation = PopupAnimation.Slide,
			PlacementTarget = this,
			Placement = PlacementMode.Relative,
			StaysOpen = true
		};
	}

	protected override void OnRender(DrawingContext drawingContext)
	{
		base.OnRender(drawingContext);

		var pen = new Pen(BorderBrush, BorderThickness);
		// Eleven lines in each direction mark every tenth of the 0–100 range, including both
		// edges.
		var verticalLineWidth = ActualWidth / 10;
		for (var i = 0; i <= 10; i++)
		{
			var x = i * verticalLineWidth;
			drawingContext.DrawLine(pen, new Point(x, 0), new Point(x, ActualHeight));
		}

		var horizontalLineHeight = ActualHeight / 10;
		for (var i = 0; i <= 10; i++)
		{
			var y = i * horizontalLineHeight;
			drawingContext.DrawLine(pen, new Point(0, y), new Point(ActualWidth, y));
		}

		var tempLinePen = new Pen(TempLineBrush, BorderThickness);
		// Only the X of the converted point is used, so the percent passed in does not matter.
		var tempPoint = FanPointToChartPoint(new FanPoint(SensorTemp, 0));
		drawingContext.DrawLine(tempLinePen, new Point(tempPoint.X, 0), new Point(tempPoint.X, ActualHeight));

		if (TargetCurve != null)
		{
			var valuePointLinePen = new Pen(PointBrush, PointLineThickness);
			// The curve is drawn left to right in array order. The first point also gets a flat
			// line from the left edge, and the last point a flat line to the right edge. A curve
			// with one point gets both lines.
			for (var i = 0; i < TargetCurve.Points.Length; i++)
			{
				var point = TargetCurve.Points[i];
				var chartPoint = FanPointToChartPoint(point);

				//Draw Last Line
				if (i == TargetCurve.Points.Length - 1)
				{
					drawingContext.DrawLine(valuePointLinePen, chartPoint, new Point(ActualWidth, chartPoint.Y));
				}
				//Draw First Line
				if (i == 0)
				{
					drawingContext.DrawLine(valuePointLinePen, new Point(0, chartPoint.Y), chartPoint);
				}
				else
				{
					var lastPoint = TargetCurve.Points[i - 1];
					var lastChartPoint = FanPointToChartPoint(lastPoint);
					//Draw Center Line
					drawingContext.DrawLine(valuePointLinePen, lastChartPoint, chartPoint);
				}
				//Draw Points
				drawingContext.DrawEllipse(PointBrush, null, chartPoint, PointSize, PointSize);
			}
		}
	}

	private void UpdatePopup(FanPoint fanPoint, Point mousePoint)
	{
		// When an axis is not set, null is passed for that part of the tooltip.
		var xStr = AxisX?.GetFormatString(fanPoint.Temp);
		var yStr = AxisY?.GetFormatString(fanPoint.Percent);
		PointTooltip.SetTooltip(xStr, yStr);
		_popup.HorizontalOffset = mousePoint.X + 10;
		_popup.VerticalOffset = mousePoint.Y + 10;
	}

	protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
	{
		if (TargetCurve == null) return;
		var mousePoint = e.GetPosition(this);
		// The hit box is a square of PointSize on each side of the cursor. If points overlap, the
		// first one in array order is picked.
		for (var i = 0; i < TargetCurve.Points.Length; i++)
		{
			var point = TargetCurve.Points[i];
			var chartPoint = FanPointToChartPoint(point);
			if (chartPoint.X >= mousePoint.X - PointSize
				&& chartPoint.Y >= mousePoint.Y - PointSize
				&& chartPoint.X <= mousePoint.X + PointSize
				&& chartPoint.Y <= mousePoint.Y + PointSize)
			{
				_popup.IsOpen = true;
				_selectedIndexPoint = i;
				_isDragging = true;
				UpdatePopup(point, mousePoint);
				// Capturing the mouse keeps move and button-up events coming even when the cursor
				// leaves the canvas.
				CaptureMouse();
				break;
			}
		}
	}

	protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
	{
		// Releasing capture raises OnLostMouseCapture, which ends the drag.
		ReleaseMouseCapture();
	}

	protected override void OnLostMouseCapture(System.Windows.Input.MouseEventArgs e)
	{
		_popup.IsOpen = false;
		_selectedIndexPoint = -1;
		_isDragging = false;
		// The curve is saved each time capture is lost, which only happens after a point was
		// grabbed, whether the button was released or capture was taken away.
		TargetCurve.Save();
	}

	/// <summary>
	/// This is -1 when no point is selected. It is read only while _isDragging is true.
	/// </summary>
	private int _selectedIndexPoint;
	private bool _isDragging;

	protected override void OnMouseMove(MouseEventArgs e)
	{
		if (_isDragging)
		{
			var mousePoint = e.GetPosition(this);
			// For example, on a 400×200 canvas, the mouse at (100, 50) gives temperature 25 and
			// percent 75.
			var pickPoint = ChartPointToFanPoint(mousePoint);
			// A pick outside 0–100, or one that would reach a neighbour's temperature, is ignored,
			// and the point stays where it was.
			if (pickPoint.Temp >= 0 && pickPoint.Temp <= 100
				&& pickPoint.Percent >= 0 && pickPoint.Percent <= 100
				&& IsPointValid(pickPoint, _selectedIndexPoint))
			{
				TargetCurve.Points[_selectedIndexPoint] = pickPoint;

				//Up bound
				for (var i = _selectedIndexPoint - 1; i >= 0; i--)
				{
					if (TargetCurve.Points[i].Percent > pickPoint.Percent)
						TargetCurve.Points[i] = new FanPoint(TargetCurve.Points[i].Temp, pickPoint.Percent);
				}

				//Down bound
				for (var i = _selectedIndexPoint + 1; i < TargetCurve.Points.Length; i++)
				{
					if (TargetCurve.Points[i].Percent < pickPoint.Percent)
						TargetCurve.Points[i] = new FanPoint(TargetCurve.Points[i].Temp, pickPoint.Percent);
				}
				// Changing array items does not notify the dependency property, so a redraw is
				// requested here.
				InvalidateVisual();
			}
			// The popup shows the stored point after this move, not a rejected pick.
			var selectedPoint = TargetCurve.Points[_selectedIndexPoint];
			UpdatePopup(selectedPoint, mousePoint);
		}
	}

	#region Helper

	/// <summary>
	/// Temperatures must stay strictly increasing. The last point is checked only against the point
	/// before it, the first only against the point after it, and a middle point against both.
	/// </summary>
	public bool IsPointValid(FanPoint point, int pointIndex)
	{
		bool LastDetect(FanPoint c)
		{
			var last = TargetCurve.Points[pointIndex - 1];

			if (c.Temp <= last.Temp)
			{
				return false;
			}
			return true;
		}

		bool NextDetect(FanPoint d)
		{
			var next = TargetCurve.Points[pointIndex + 1];
			if (d.Temp >= next.Temp)
			{
				return false;
			}
			return true;
		}

		if (pointIndex == TargetCurve.Points.Length - 1)
		{//Last Point
			return LastDetect(point);
		}
		if (pointIndex == 0)
		{//First Point
			return NextDetect(point);
		}
		//Middle Point
		return LastDetect(point) && NextDetect(point);
	}

	public FanPoint ChartPointToFanPoint(Point point)
	{
		// This is the inverse of FanPointToChartPoint. Y is flipped because screen Y grows
		// downward while percent grows upward.
		var x = point.X / ActualWidth * 100;
		var y = 100 - point.Y / ActualHeight * 100;
		return new FanPoint(x, y);
	}

	public Point FanPointToChartPoint(FanPoint point)
	{
		// On a 400×200 canvas, temperature 50 and percent 25 map to the point (200, 150).
		var x = ActualWidth / 100 * point.Temp;
		var y = ActualHeight / 100 * (100 - point.Percent);
		return new Point(x, y);
	}

	#endregion Helper
}
