/*
 * Drives startup. It first ensures the PawnIO driver is present, then shows a loading window
 * unless started silently. Hardware monitoring is initialized on a background thread so the
 * loading window stays responsive. Devices are then refreshed and the main window is shown or only
 * created. If monitoring fails to start, a message box replaces the main window.
 */
using BRIRILIO.Protocol;
using HandyControl.Properties.Langs;
using LibreHardwareMonitor.PawnIo;
using Serilog;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace BRIRILIO.Services
{
    public class ApplicationService(MonitorService monitorService)
    {
        private readonly MonitorService _monitorService = monitorService;
        public readonly string[] EnvironmentArgs = Environment.GetCommandLineArgs();
        /// <summary>
        /// True only when the command line contains exactly "-slient". In that mode no window is
        /// shown, though the main window is still created.
        /// </summary>
        public bool SilentMode => EnvironmentArgs.Contains("-slient");

        public async Task ShowAsync()
        {
            InstallPawnIO();
            LoadWindow? loadWindow = null;
            if (!SilentMode)
            {
                loadWindow = App.GetService<LoadWindow>();
                loadWindow.Show();
            }
            // Written inside the Task.Run lambda and read after the await, which orders the write
            // before the read.
            var isLoadSuccess = false;
            await Task.Run(() =>
            {
                try
                {
                    _monitorService.Run();
                    isLoadSuccess = true;
                }
                catch (Exception e)
                {
                    Log.Error(e, "App Start Failed");
                }
            });

            if (isLoadSuccess)
            {
                await DeviceProvider.Default.ManualRefreshDevice();
                // Resolving MainWindow constructs it even in silent mode, and its constructor
                // registers it as the main window and creates the tray icon.
                var mainWindow = App.GetService<MainWindow>();
                if (!SilentMode)
                {
                    mainWindow.Show();
                }
            }
            else
            {
                MessageBox.Show(LangProvider.Instance.SoftwareLoadError, "DRGBmod");
            }
            loadWindow?.Close();
        }

        public static void InstallPawnIO()
        {
            if (PawnIo.IsInstalled)
            {
                if (PawnIo.Version < new Version(2, 0, 0, 0))
                {
                    if (MessageBox.Show(LangProvider.Instance.PawnIONeedUpdate, "DRGBmod", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                    {
                        SetupPawnIO();
                        return;
                    }
                    MessageBox.Show(LangProvider.Instance.PawnIOWarning, "DRGBmod");
                }
            }
            else
            {
                if (MessageBox.Show(LangProvider.Instance.PawnIONeedInstall, "DRGBmod", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    SetupPawnIO();
                    return;
                }
                MessageBox.Show(LangProvider.Instance.PawnIOWarning, "DRGBmod");
            }
        }

        private static void SetupPawnIO()
        {
            // Blocks the calling thread, here the UI thread, until the installer exits;
            // Process.Start may return null.
            using var ioProcess = Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PawnIO_setup.exe"), "-install");
            ioProcess?.WaitForExit();
        }
    }
}
