/*
 * Runs actions on the application dispatcher. Invoke waits until the action has finished;
 * BeginInvoke queues it and returns. Both default to Send, the highest priority, and do nothing
 * when Dispatcher is null.
 */
using System;
using System.Windows;
using System.Windows.Threading;

namespace BRIRILIO.Helper;

public static class SyncHelper
{
    public static void Invoke(Action action, DispatcherPriority dispatcherPriority = DispatcherPriority.Send)
    {
        Application.Current.Dispatcher?.Invoke(action, dispatcherPriority);
    }

    public static void BeginInvoke(Action action, DispatcherPriority dispatcherPriority = DispatcherPriority.Send)
    {
        Application.Current.Dispatcher?.BeginInvoke(action, dispatcherPriority);
    }
}
