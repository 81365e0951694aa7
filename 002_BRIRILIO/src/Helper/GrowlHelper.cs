/*
 * Sends Growl notifications to the "Main" token that DialogHelper also uses. Error works
 * differently from the others: it builds a GrowlInfo with an eight-second WaitTime and IsCustom
 * set, so errors stay up longer.
 */
using HandyControl.Controls;
using HandyControl.Data;

namespace BRIRILIO.Helper;

public static class GrowlHelper
{
    public static void Success(string message)
    {
        Growl.Success(message, DialogHelper.MainToken);
    }

    public static void Info(string message)
    {
        Growl.Info(message, DialogHelper.MainToken);
    }

    public static void Warning(string message)
    {
        Growl.Warning(message, DialogHelper.MainToken);
    }

    public static void Error(string message)
    {
        Growl.Error(new GrowlInfo()
        {
            Message = message,
            Token = DialogHelper.MainToken,
            WaitTime = 8,
            IsCustom = true
        });
    }

    public static void Clear()
    {
        Growl.Clear(DialogHelper.MainToken);
    }
}
