/*
 * When NoCtrl is true, swallows every mouse press on a Selector while either Ctrl key is held. The
 * selector never sees such clicks, so Ctrl cannot be used with the mouse to change the selection.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace BRIRILIO.Controls.Attachs;

public static class SelectorAttach
{
    public static readonly DependencyProperty NoCtrlProperty = DependencyProperty.RegisterAttached(
        "NoCtrl", typeof(bool),
        typeof(SelectorAttach),
        new PropertyMetadata(false, OnNoCtrlChanged));

    public static bool GetNoCtrl(DependencyObject obj)
    {
        return (bool)obj.GetValue(NoCtrlProperty);
    }

    public static void SetNoCtrl(DependencyObject obj, bool value)
    {
        obj.SetValue(NoCtrlProperty, value);
    }

    private static void OnNoCtrlChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is Selector selector)
        {
            selector.PreviewMouseDown -= OnPreviewMouseDown;
            if ((bool)e.NewValue)
            {
                selector.PreviewMouseDown += OnPreviewMouseDown;
            }
        }
    }

    /// <summary>
    /// Any mouse button counts. Handling it at the preview stage keeps the selector's own press
    /// handlers from running.
    /// </summary>
    private static void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
        if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
        {
            e.Handled = true;
        }
    }
}
