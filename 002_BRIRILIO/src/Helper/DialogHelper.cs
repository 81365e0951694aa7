/*
 * Wraps HandyControl dialogs. ShowDialog and CloseDialog use the container registered under the
 * "Main" token. Loading shows a LoadingDialog under the "Load" token and runs the action inside a
 * started task, switching to the dispatcher only to show and close the dialog. Closing happens in
 * finally, so the dialog goes away even when the action throws.
 */
using BRIRILIO.Controls.Dialogs;
using HandyControl.Controls;
using System;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace BRIRILIO.Helper;

public static class DialogHelper
{
    public const string MainToken = "Main";

    public static Dialog ShowDialog(object content)
    {
        return Dialog.Show(content, MainToken);
    }

    public static void CloseDialog()
    {
        Dialog.Close(MainToken);
    }

    public static async Task Loading(Action action)
    {
        await Task.Factory.StartNew(() =>
        {
            SyncHelper.Invoke(() =>
            {
                Dialog.Show<LoadingDialog>("Load");
            });
            try
            {
                action();
            }
            finally
            {
                SyncHelper.Invoke(() =>
                {
                    Dialog.Close("Load");
                });
            }
        });
    }
}
