/*
 * Invisible element that runs its bound Command once the Loaded event fires, passing
 * CommandParameter as the argument. Both are dependency properties, so XAML bindings can set them
 * before loading. WPF raises Loaded again when an element is re-added to a visual tree, so the
 * command can run more than once.
 */
using System.Windows;
using System.Windows.Input;

namespace BRIRILIO.Controls;

public class CommandOnLoadControl : FrameworkElement
{
    public static readonly DependencyProperty CommandProperty =
        DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(CommandOnLoadControl));

    public static readonly DependencyProperty CommandParameterProperty =
        DependencyProperty.Register(nameof(CommandParameter), typeof(object), typeof(CommandOnLoadControl));

    public CommandOnLoadControl()
    {
        Loaded += OnLoaded;
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // With no Command bound, nothing happens.
        Command?.Execute(CommandParameter);
    }

    public ICommand Command
    {
        get { return (ICommand)GetValue(CommandProperty); }
        set { SetValue(CommandProperty, value); }
    }

    public object CommandParameter
    {
        get { return GetValue(CommandParameterProperty); }
        set { SetValue(CommandParameterProperty, value); }
    }
}
