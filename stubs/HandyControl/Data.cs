// Stand-in for HandyControl: event data and growl settings, only the members BRIRILIO calls.
using System.Windows;

namespace HandyControl.Data;

public class FunctionEventArgs<T>(RoutedEvent routedEvent, object source) : RoutedEventArgs(routedEvent, source)
{
    public T Info { get; set; }
}

public class GrowlInfo
{
    public string Message { get; set; }

    public string Token { get; set; }

    /// <summary>
    /// Seconds the message stays shown.
    /// </summary>
    public int WaitTime { get; set; } = 6;

    public bool IsCustom { get; set; }
}

public enum SkinType
{
    Default,
    Dark
}
