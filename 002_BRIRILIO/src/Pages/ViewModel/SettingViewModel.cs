/*
 * Backs the settings page. Language, dark mode and the Windows Run startup entry are read and
 * written directly in property accessors, with language and theme saved through RegistryConfig.
 * Two async commands install SignalRGB plugins and check for a newer release. The install copies
 * the bundled plugin folder into the SignalRGB user directory and then runs a bundled batch file.
 * The check asks NameChecker for the published version and reports the outcome through growl
 * messages.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using BRIRILIO.Styles.Theme;
using HandyControl.Properties.Langs;
using HandyControl.Tools;
using Microsoft.Win32;
using System.Reflection;
using System.Threading.Tasks;
using BRIRILIO.Protocol.Checker;
using BRIRILIO.Helper;
using System;
using System.Windows;
using System.IO;
using System.Diagnostics;

namespace BRIRILIO.Pages.ViewModel;

public partial class SettingViewModel : ObservableObject
{
    /// <summary>
    /// Version of the running assembly, compared with the published version in OnCheckVersion.
    /// </summary>
    public Version CurrentVersion => Application.ResourceAssembly.GetName().Version!;

    public ILangConfig[] Languages => LangProvider.Instance.Languages;

    public ILangConfig SelectLanguage
    {
        get => LangProvider.Instance.CurrentLang;
        // Applies the language first, then stores its code in RegistryConfig and saves it; the
        // getter reads LangProvider, not the stored code.
        set
        {
            ConfigHelper.Instance.SetLang(value.LangCode);
            RegistryConfig.Current.Language = value.LangCode;
            RegistryConfig.Save();
        }
    }

    /// <summary>
    /// Opened or created under HKEY_LOCAL_MACHINE on every access, so each caller must dispose it,
    /// as both AutoStartup accessors do with using.
    /// </summary>
    private static RegistryKey RunKey =>
        Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run");

    /// <summary>
    /// Command line stored in the Run entry: the quoted process path followed by the argument
    /// exactly as written here.
    /// </summary>
    private static string AppPath
    {
        get
        {
            var location = Environment.ProcessPath;
            return $"\"{location}\" -slient";
        }
    }

    public bool AutoStartup
    {
        // True only when the stored value equals AppPath exactly, so an entry that points at
        // another path, or lacks the argument, reads as off.
        get
        {
            using var runKey = RunKey;
            return string.Equals((string?)runKey.GetValue("BRIRILIO"), AppPath);
        }
        // Writes or removes the value named BRIRILIO; turning it on overwrites any value already
        // stored under that name.
        set
        {
            using var runKey = RunKey;
            if (value)
            {
                runKey.SetValue("BRIRILIO", AppPath);
            }
            else
            {
                runKey.DeleteValue("BRIRILIO");
            }
        }
    }

    public bool IsDarkMode
    {
        get => RegistryConfig.Current.IsDark;
        // Applies the theme before saving the flag; the getter reads the saved flag.
        set
        {
            ColorThemeResources.Instance.SetDarkMode(value);
            RegistryConfig.Current.IsDark = value;
            RegistryConfig.Save();
        }
    }

    [RelayCommand]
    private async Task OnInstallSignalRGB()
    {
        // Bundled plugin folder next to the executable. If it is missing, nothing is copied, but
        // the batch step below still runs.
        var pluginDir = Path.Combine(AppContext.BaseDirectory, "SRGBPlugins", "WhirlwindFX");
        if (Directory.Exists(pluginDir))
        {
            string? customPath = null;
            try
            {
                // SignalRGB's configured user directory, if one is set; a missing key, a
                // non-string value or an exception leaves it null.
                using var key1 = Registry.CurrentUser.OpenSubKey(@"Software\WhirlwindFX\SignalRgb");
                customPath = key1?.GetValue("UserDirectory") as string;
            }
            catch {}

            string? docPath = null;
            try
            {
                // Documents folder as recorded in Explorer's Shell Folders key, used as a second
                // copy target.
                using var key2 =
                    Registry.CurrentUser.OpenSubKey(
                        @"Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders");
                docPath = key2?.GetValue("Personal") as string;
            }
            catch {}

            // With no configured directory, the plugins go to WhirlwindFX under the special-folder
            // Documents path, and again under the registry's Documents path. When both name the
            // same folder, the second copy only overwrites the first.
            if (string.IsNullOrEmpty(customPath))
            {
                var target = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "WhirlwindFX");
                try
                {
                    if (!Directory.Exists(target))
                    {
                        Directory.CreateDirectory(target);
                    }

                    // Each target's failure is swallowed separately, so a failed first copy does
                    // not stop the second.
                    CopyDirectory(pluginDir, target);
                }
                catch {}

                if (!string.IsNullOrEmpty(docPath))
                {
                    var targetDoc = Path.Combine(docPath, "WhirlwindFX");
                    try
                    {
                        if (!Directory.Exists(targetDoc))
                        {
                            Directory.CreateDirectory(targetDoc);
                        }

                        CopyDirectory(pluginDir, targetDoc);
                    }
                    catch {}
                }
            }
            else
            {
                // With a configured directory, the plugin contents are copied straight into it,
                // not into a WhirlwindFX subfolder.
                try
                {
                    if (!Directory.Exists(customPath))
                    {
                        Directory.CreateDirectory(customPath);
                    }

                    CopyDirectory(pluginDir, customPath);
                }
                catch {}
            }
        }

        // Runs whether or not plugins were copied. The wait happens on a pool thread so the UI
        // thread stays free, and the command finishes only after the batch process exits.
        var batPath = Path.Combine(AppContext.BaseDirectory, "SRGBPlugins", "OneBuild.bat");
        if (File.Exists(batPath))
        {
            using var p = Process.Start(batPath);
            if (p != null)
            {
                await Task.Run(() => p.WaitForExit());
            }
        }
    }

    /// <summary>
    /// Recursively copies sourceDir into destDir, overwriting files with the same name. For
    /// example, src\a.js and src\lib\b.js become dest\a.js and dest\lib\b.js. Files found only in
    /// destDir are left in place, and any IO error propagates to the caller.
    /// </summary>
    private static void CopyDirectory(string sourceDir, string destDir)
    {
        Directory.CreateDirectory(destDir);

        foreach (var file in Directory.GetFiles(sourceDir))
        {
            var destFile = Path.Combine(destDir, Path.GetFileName(file));
            File.Copy(file, destFile, true);
        }

        foreach (var dir in Directory.GetDirectories(sourceDir))
        {
            var destSubDir = Path.Combine(destDir, Path.GetFileName(dir));
            CopyDirectory(dir, destSubDir);
        }
    }

    [RelayCommand]
    private async Task OnCheckVersion()
    {
        var checker = new NameChecker("BRIRILIO");
        // Connect returns false for a network, status or parse failure, and when the JSON has no
        // entry for this name; each of these is reported as a failed check.
        if (checker.Connect(out var model))
        {
            if (model.Version > CurrentVersion)
            {
                GrowlHelper.Warning(LangProvider.Instance.SettingViewModelUpdateAvailable);
            }
            else
            {
                GrowlHelper.Success(LangProvider.Instance.SettingViewModelUpdateNone);
            }
        }
        else
        {
            GrowlHelper.Error(LangProvider.Instance.SettingViewModelUpdateFail);
        }
    }
}
