/*
 * Lets the user drag an element around a 0–256 area of its parent by changing the X and Y values
 * that CenterTranslateAttach attaches to the TranslateTransform in its RenderTransform group. It
 * follows the same press, capture, move and release sequence as SimpleDragElement, and also runs
 * DragBegunCommand when a drag starts. When capture is lost, DragCompleteCommand receives the
 * total offset from the press position.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using C = BRIRILIO.Controls.Attachs.CenterTranslateAttach;

namespace BRIRILIO.Controls;

public class SimplePaintElement : Canvas
{
	#region Dependency Property

	public static readonly DependencyProperty DragParentProperty =
		DependencyProperty.Register("DragParent", typeof(IInputElement), typeof(SimplePaintElement), new PropertyMetadata(null));

	public IInputElement DragParent
	{
		get { return (IInputElement)GetValue(DragParentProperty); }
		set { SetValue(DragParentProperty, value); }
	}

	public static readonly DependencyProperty DragItemProperty =
		DependencyProperty.Register("DragItem", typeof(ListBoxItem), typeof(SimplePaintElement), new PropertyMetadata(null));

	public ListBoxItem DragItem
	{
		get { return (ListBoxItem)GetValue(DragItemProperty); }
		set { SetValue(DragItemProperty, value); }
	}

	public static readonly DependencyProperty DragBegunCommandProperty =
		DependencyProperty.Register("DragBegunCommand", typeof(ICommand), typeof(SimplePaintElement), new PropertyMetadata(null));

	public ICommand DragBegunCommand
	{
		get { return (ICommand)GetValue(DragBegunCommandProperty); }
		set { SetValue(DragBegunCommandProperty, value); }
	}

	public static readonly DependencyProperty DragCompleteCommandProperty =
		DependencyProperty.Register("DragCompleteCommand", typeof(ICommand), typeof(SimplePaintElement), new PropertyMetadata(null));

	public ICommand DragCompleteCommand
	{
		get { return (ICommand)GetValue(DragCompleteCommandProperty); }
		set { SetValue(DragCompleteCommandProperty, value); }
	}

	#endregion Dependency Property

	#region Event Process

	/// <summary>
	/// These hold the state of the current drag. They are set on a press and cleared when capture
	/// is lost.
	/// </summary>
	private Point _begunMousePosition;
	private Point _begunElementPosition;
	private Vector _dragOffset;
	private bool _isDragging;

	protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
	{
		// The item is selected before the begin command runs, so the command sees this item as the
		// selection.
		DragItem.IsSelected = true;
		// This runs before the element's start position is read, so any change the command makes
		// to the transform becomes the starting point of the drag.
		DragBegunCommand?.Execute(null);
		_begunMousePosition = e.GetPosition(DragParent);
		_begunElementPosition = GetPosition();
		_dragOffset = default;
		_isDragging = true;
		CaptureMouse();
		// Marking the event handled stops it from bubbling to the list item or its container.
		e.Handled = true;
	}

	protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
	{
		// Releasing capture raises OnLostMouseCapture, which reports the drag.
		ReleaseMouseCapture();
	}

	protected override void OnLostMouseCapture(MouseEventArgs e)
	{
		// The flag makes sure the completion command runs only once per press, even if capture is
		// lost some other way.
		if (_isDragging)
		{
			DragCompleteCommand?.Execute(_dragOffset);
			_isDragging = false;
		}
	}

	protected override void OnMouseMove(MouseEventArgs e)
	{
		if (_isDragging)
		{
			var point = e.GetPosition(DragParent);
			// The bound here is 256 and inclusive. A move outside it leaves the element and
			// _dragOffset at their last accepted values.
			if (point.X < 0 || point.Y < 0 || point.X > 256 || point.Y > 256) return;
			// The offset is measured from the press, not from the last move. A press at (50, 50)
			// and a move to (80, 40) give (30, -10), which is added to the element's start
			// position.
			_dragOffset = point - _begunMousePosition;
			var targetPosition = _begunElementPosition + _dragOffset;
			ApplyTranslation(targetPosition);
		}
	}
	#endregion Event Process

	#region Helper

	private Point GetPosition()
	{
		var translateTransform = GetTranslateTransform();
		var x = C.GetX(translateTransform);
		var y = C.GetY(translateTransform);
		return new Point(x, y);
	}

	private void ApplyTranslation(Point position)
	{
		var translateTransform = GetTranslateTransform();
		// SetCurrentValue keeps any binding on the attached X and Y properties in place.
		translateTransform.SetCurrentValue(C.XProperty, position.X);
		translateTransform.SetCurrentValue(C.YProperty, position.Y);
	}

	private TranslateTransform GetTranslateTransform()
	{
		// The TranslateTransform is searched for inside a TransformGroup, and the first one found
		// is used.
		if (RenderTransform is TransformGroup transformGroup)
		{
			return (TranslateTransform)transformGroup.Children
				.FirstOrDefault(x => x is TranslateTransform);
		}
		// If RenderTransform is not a TransformGroup, this throws, which stops any press or move.
		throw new NotImplementedException(nameof(RenderTransform));
	}
	#endregion Helper
}
