/*
 * Scans the running processes inside a Task.Run task. When a process has either of the listed
 * names, it shows one localized warning, and return ends the scan at that first hit.
 */
using HandyControl.Properties.Langs;
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace BRIRILIO.Helper;

public static class SoftwareHelper
{
    public static async Task DetectSoftware()
    {
        await Task.Run(() =>
        {
            foreach (var c in Process.GetProcesses())
            {
                switch (c.ProcessName)
                {
                    case "SignalRgb":
                    case "OpenRGB":
                        GrowlHelper.Warning(LangProvider.Instance.RGBControllerServiceDetected);
                        return;
                }
            }
        });
    }
}
