/*
 * Keeps the app to one running instance through a named auto-reset event. A second process signals
 * the existing event and exits. The first process creates the event and runs a background loop
 * that restores, shows and activates the main window each time it is signalled.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace BRIRILIO
{
    public static class SingletonContext
    {
        public static EventWaitHandle Use(string instanceName)
        {
            if (EventWaitHandle.TryOpenExisting(instanceName, out EventWaitHandle handle))
            {
                handle.Set();
                // The process ends here, so the listening loop below runs only in the first
                // instance.
                Environment.Exit(65535);
            }
            else
            {
                handle = new EventWaitHandle(false, EventResetMode.AutoReset, instanceName);
            }
            _ = Task.Factory.StartNew(() =>
            {
                while (handle.WaitOne())
                {
                    Application.Current.Dispatcher?.Invoke((Action)(() =>
                    {
                        Application.Current.MainWindow?.WindowState = WindowState.Normal;
                        Application.Current.MainWindow?.Show();
                        Application.Current.MainWindow?.Activate();
                    }));
                }
            }, TaskCreationOptions.LongRunning);
            return handle;
        }
    }
}
