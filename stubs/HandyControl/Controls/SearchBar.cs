// Stand-in for HandyControl: a text box that raises SearchStarted with its text as it changes.
using System;
using System.Windows;
using System.Windows.Controls;
using HandyControl.Data;

namespace HandyControl.Controls;

public class SearchBar : TextBox
{
    public static readonly RoutedEvent SearchStartedEvent = EventManager.RegisterRoutedEvent(nameof(SearchStarted),
        RoutingStrategy.Bubble, typeof(EventHandler<FunctionEventArgs<string>>), typeof(SearchBar));

    public SearchBar()
    {
        TextChanged += (_, _) => RaiseEvent(new FunctionEventArgs<string>(SearchStartedEvent, this) { Info = Text });
    }

    public event EventHandler<FunctionEventArgs<string>> SearchStarted
    {
        add => AddHandler(SearchStartedEvent, value);
        remove => RemoveHandler(SearchStartedEvent, value);
    }
}
