// Stand-in for HandyControl: the routed commands the dialogs bind.
using System.Windows.Input;

namespace HandyControl.Interactivity;

public static class ControlCommands
{
    public static RoutedCommand Confirm { get; } = new(nameof(Confirm), typeof(ControlCommands));

    public static RoutedCommand Cancel { get; } = new(nameof(Cancel), typeof(ControlCommands));
}
