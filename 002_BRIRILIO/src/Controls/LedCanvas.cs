using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BRIRILIO.Pages.Controller.ViewModel;

namespace BRIRILIO.Controls;

/// <summary>
/// Shows LED points on a GridColumns x GridRows grid, one cell of CellSize pixels per unit; a click
/// on a point raises LedSelected with that LedPointModel as the original source.
/// </summary>
public class LedCanvas : ItemsControl
{
    public const double CellSize = 20;

    public static readonly DependencyProperty GridColumnsProperty =
        DependencyProperty.Register(nameof(GridColumns), typeof(int), typeof(LedCanvas), new PropertyMetadata(15));

    public int GridColumns
    {
        get => (int)GetValue(GridColumnsProperty);
        set => SetValue(GridColumnsProperty, value);
    }

    public static readonly DependencyProperty GridRowsProperty =
        DependencyProperty.Register(nameof(GridRows), typeof(int), typeof(LedCanvas), new PropertyMetadata(15));

    public int GridRows
    {
        get => (int)GetValue(GridRowsProperty);
        set => SetValue(GridRowsProperty, value);
    }

    public static readonly RoutedEvent LedSelectedEvent = EventManager.RegisterRoutedEvent(nameof(LedSelected),
        RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(LedCanvas));

    public event RoutedEventHandler LedSelected
    {
        add => AddHandler(LedSelectedEvent, value);
        remove => RemoveHandler(LedSelectedEvent, value);
    }

    protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
    {
        base.OnMouseLeftButtonDown(e);
        if ((e.OriginalSource as FrameworkElement)?.DataContext is LedPointModel led)
        {
            RaiseEvent(new RoutedEventArgs(LedSelectedEvent, led));
        }
    }
}
