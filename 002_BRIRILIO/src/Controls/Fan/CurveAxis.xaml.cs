/*
 * Lays out tick labels for a 0–100 chart axis. UpdateView clears the given canvas and fills it
 * with TextBlocks for the values 0, Step, 2×Step and so on, up to no more than 100, each formatted
 * through StringFormat. Horizontal labels sit on the bottom edge, centred on their tick. Vertical
 * labels are right-aligned, with 0 at the bottom. The canvas is then resized to fit the tallest or
 * widest label.
 */
using System.Windows;
using System.Windows.Controls;

namespace BRIRILIO.Controls.Fan;

public class CurveAxis : FrameworkElement
{
	public static readonly DependencyProperty StringFormatProperty =
		DependencyProperty.Register("StringFormat", typeof(string), typeof(CurveAxis), new PropertyMetadata(string.Empty));

	public string StringFormat
	{
		get { return (string)GetValue(StringFormatProperty); }
		set { SetValue(StringFormatProperty, value); }
	}

	public static readonly DependencyProperty StepProperty =
		DependencyProperty.Register("Step", typeof(int), typeof(CurveAxis), new PropertyMetadata(10));

	public int Step
	{
		get { return (int)GetValue(StepProperty); }
		set { SetValue(StepProperty, value); }
	}

	/// <summary>
	/// The value is passed as argument 0 of the format string, so StringFormat should refer to it
	/// as {0}.
	/// </summary>
	public string GetFormatString(object parmeter)
	{
		return string.Format(StringFormat, parmeter);
	}

	public void UpdateView(Canvas canvas, Orientation orientation)
	{
		canvas.Children.Clear();
		switch (orientation)
		{
			case Orientation.Horizontal:
				double maxHeight = 0;
				// Integer division: with Step 10 there are 10 cells and 11 labels (0 to 100), and
				// on a 400-pixel-wide canvas the ticks are 40 pixels apart.
				var horizontalCellCount = 100 / Step;
				var horizontalWidth = canvas.ActualWidth / horizontalCellCount;
				for (var i = 0; i <= horizontalCellCount; i++)
				{
					var text = new TextBlock { Text = GetFormatString(i * Step) };
					// Measure and Arrange run before the label is added so that ActualWidth and
					// ActualHeight are already known and can be used to position it.
					text.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
					text.Arrange(new Rect(text.DesiredSize));
					maxHeight = System.Math.Max(maxHeight, text.ActualHeight);
					// Subtracting half the label width centres the text on its tick. The first and
					// last labels therefore stick out past the canvas edges by half their width.
					var left = i * horizontalWidth - text.ActualWidth / 2;
					var top = canvas.ActualHeight - text.ActualHeight;
					Canvas.SetLeft(text, left);
					Canvas.SetTop(text, top);
					canvas.Children.Add(text);
				}
				// After the loop the canvas height shrinks to the tallest label. The next call
				// still places labels using the ActualHeight from the previous layout.
				canvas.Height = maxHeight;
				break;

			case Orientation.Vertical:
				double maxWidth = 0;
				var verticalCellCount = 100 / Step;
				var verticalHeight = canvas.ActualHeight / verticalCellCount;
				for (var i = 0; i <= verticalCellCount; i++)
				{
					var text = new TextBlock { Text = GetFormatString(i * Step) };
					text.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
					text.Arrange(new Rect(text.DesiredSize));
					maxWidth = System.Math.Max(maxWidth, text.ActualWidth);
					var left = canvas.ActualWidth - text.ActualWidth;
					// Y is flipped so that value 0 is at the bottom; half the label height is
					// subtracted to centre the text vertically on its tick.
					var top = canvas.ActualHeight - i * verticalHeight - text.ActualHeight / 2;
					Canvas.SetLeft(text, left);
					Canvas.SetTop(text, top);
					canvas.Children.Add(text);
				}
				canvas.Width = maxWidth;
				break;
		}
	}
}
