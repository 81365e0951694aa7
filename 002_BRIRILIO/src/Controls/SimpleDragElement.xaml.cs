/*
 * Lets the user drag an element inside a parent area by changing the X and Y values that
 * CenterTranslateAttach attaches to the TranslateTransform in its RenderTransform group. A press
 * selects DragItem, records the start mouse and element positions and captures the mouse. Moves
 * shift the element by the total offset since the press, and losing capture runs
 * DragCompleteCommand with that offset.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using C = BRIRILIO.Controls.Attachs.CenterTranslateAttach;

namespace BRIRILIO.Controls;

public class SimpleDragElement : Canvas
{
	#region Dependency Property

	public static readonly DependencyProperty DragParentProperty =
		DependencyProperty.Register("DragParent", typeof(IInputElement), typeof(SimpleDragElement), new PropertyMetadata(null));

	public IInputElement DragParent
	{
		get { return (IInputElement)GetValue(DragParentProperty); }
		set { SetValue(DragParentProperty, value); }
	}

	public static readonly DependencyProperty DragItemProperty =
		DependencyProperty.Register("DragItem", typeof(ListBoxItem), typeof(SimpleDragElement), new PropertyMetadata(null));

	public ListBoxItem DragItem
	{
		get { return (ListBoxItem)GetValue(DragItemProperty); }
		set { SetValue(DragItemProperty, value); }
	}

	public static readonly DependencyProperty DragCompleteCommandProperty =
		DependencyProperty.Register("DragCompleteCommand", typeof(ICommand), typeof(SimpleDragElement), new PropertyMetadata(null));

	public ICommand DragCompleteCommand
	{
		get { return (ICommand)GetValue(DragCompleteCommandProperty); }
		set { SetValue(DragCompleteCommandProperty, value); }
	}

	#endregion Dependency Property

	#region Event Process

	/// <summary>
	/// These hold the start state of a drag. They are valid only between a press and the loss of
	/// capture.
	/// </summary>
	private Point _begunMousePosition;
	private Point _begunElementPosition;
	private Vector _dragOffset;
	private bool _isDragging;

	protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
	{
		// The press selects the list item itself. Because the event is marked handled below, the
		// ListBoxItem would not otherwise see this click.
		DragItem.IsSelected = true;
		// The mouse is measured relative to DragParent, so the offset stays correct while this
		// element moves under the cursor.
		_begunMousePosition = e.GetPosition(DragParent);
		_begunElementPosition = GetPosition();
		_dragOffset = default;
		_isDragging = true;
		CaptureMouse();
		e.Handled = true;
	}

	protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
	{
		ReleaseMouseCapture();
	}

	protected override void OnLostMouseCapture(MouseEventArgs e)
	{
		if (_isDragging)
		{
			// The offset is the total since the press, not the last step. A click with no move
			// passes a zero vector.
			DragCompleteCommand?.Execute(_dragOffset);
			_isDragging = false;
		}
	}

	protected override void OnMouseMove(MouseEventArgs e)
	{
		if (_isDragging)
		{
			var point = e.GetPosition(DragParent);
			// Moves outside 0–255 in the parent are ignored. The element stays where it was last
			// placed, and _dragOffset keeps its last accepted value.
			if (point.X < 0 || point.Y < 0 || point.X > 255 || point.Y > 255) return;

			// For example, a press at (10, 10) and a move to (30, 15) give the offset (20, 5). A
			// start position of (100, 100) then becomes (120, 105).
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
		// SetCurrentValue changes the value without removing any binding or style value on these
		// properties.
		translateTransform.SetCurrentValue(C.XProperty, position.X);
		translateTransform.SetCurrentValue(C.YProperty, position.Y);
	}

	private TranslateTransform GetTranslateTransform()
	{
		// RenderTransform must be a TransformGroup, and the first TranslateTransform inside it is
		// the one used.
		if (RenderTransform is TransformGroup transformGroup)
		{
			return (TranslateTransform)transformGroup.Children
				.FirstOrDefault(x => x is TranslateTransform);
		}
		// Any other RenderTransform makes the press and the moves throw.
		throw new NotImplementedException(nameof(RenderTransform));
	}

	#endregion Helper
}
