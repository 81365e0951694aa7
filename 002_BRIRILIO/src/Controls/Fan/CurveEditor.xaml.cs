/*
 * Templated control that hosts the fan curve editor and declares the properties CurveCanvas adds
 * as an owner: the curve, the sensor temperature, the two axes and the tooltip. After the template
 * is applied and after each size change, it asks AxisX and AxisY to lay out their labels into the
 * template's PART_AxisX and PART_AxisY canvases.
 */
using BRIRILIO.Model.Controller.Fan;
using System.Windows;
using System.Windows.Controls;

namespace BRIRILIO.Controls.Fan;

public class CurveEditor : Control
{
	/// <summary>
	/// CurveCanvas reuses this property through AddOwner. Its own metadata, not this one, makes the
	/// chart redraw.
	/// </summary>
	public static readonly DependencyProperty TargetCurveProperty =
		DependencyProperty.Register("TargetCurve", typeof(FanCurveModel), typeof(CurveEditor), new PropertyMetadata(null));

	public FanCurveModel TargetCurve
	{
		get { return (FanCurveModel)GetValue(TargetCurveProperty); }
		set { SetValue(TargetCurveProperty, value); }
	}

	public static readonly DependencyProperty SensorTempProperty =
		DependencyProperty.Register("SensorTemp", typeof(double), typeof(CurveEditor), new FrameworkPropertyMetadata(0.0));

	public double SensorTemp
	{
		get { return (double)GetValue(SensorTempProperty); }
		set { SetValue(SensorTempProperty, value); }
	}

	public static readonly DependencyProperty AxisXProperty =
		DependencyProperty.Register("AxisX", typeof(CurveAxis), typeof(CurveEditor), new PropertyMetadata(null));

	public CurveAxis AxisX
	{
		get { return (CurveAxis)GetValue(AxisXProperty); }
		set { SetValue(AxisXProperty, value); }
	}

	public static readonly DependencyProperty AxisYProperty =
		DependencyProperty.Register("AxisY", typeof(CurveAxis), typeof(CurveEditor), new PropertyMetadata(null));

	public CurveAxis AxisY
	{
		get { return (CurveAxis)GetValue(AxisYProperty); }
		set { SetValue(AxisYProperty, value); }
	}

	public static readonly DependencyProperty PointTooltipProperty =
		DependencyProperty.Register("PointTooltip", typeof(CurveTooltip), typeof(CurveEditor), new PropertyMetadata(null));

	public CurveTooltip PointTooltip
	{
		get { return (CurveTooltip)GetValue(PointTooltipProperty); }
		set { SetValue(PointTooltipProperty, value); }
	}

	private Canvas containerAxisX;
	private Canvas containerAxisY;

	/// <summary>
	/// Makes the control look for a style keyed by its own type, which must supply the template and
	/// the two PART canvases.
	/// </summary>
	static CurveEditor()
	{
		DefaultStyleKeyProperty.OverrideMetadata(typeof(CurveEditor), new FrameworkPropertyMetadata(typeof(CurveEditor)));
	}

	public override void OnApplyTemplate()
	{
		base.OnApplyTemplate();
		// A missing part gives null, and a part of another type makes the cast throw.
		containerAxisX = (Canvas)GetTemplateChild("PART_AxisX");
		containerAxisY = (Canvas)GetTemplateChild("PART_AxisY");
		UpdateView();
	}

	/// <summary>
	/// Label positions depend on the containers' ActualWidth and ActualHeight, so the labels are
	/// laid out again when the control resizes.
	/// </summary>
	protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
	{
		base.OnRenderSizeChanged(sizeInfo);
		UpdateView();
	}

	private void UpdateView()
	{
		// An axis that is not set is skipped, and no labels are laid out for it.
		AxisX?.UpdateView(containerAxisX, Orientation.Horizontal);
		AxisY?.UpdateView(containerAxisY, Orientation.Vertical);
	}
}
