/*
 * Builds a static dependency-injection container of singleton windows, view models and services.
 * On startup it keeps the app to a single running instance, then sets up file logging, global
 * exception handlers and the UI language, and hands control to ApplicationService. Because every
 * type is registered as a singleton, GetService returns the same instance on each call. Exceptions
 * from the UI dispatcher, the app domain and unobserved tasks all end in one routine that shows a
 * message box and writes the log.
 */
using CommunityToolkit.Mvvm.Messaging;
using BRIRILIO.Message;
using BRIRILIO.Pages;
using BRIRILIO.Pages.ViewModel;
using BRIRILIO.Protocol;
using BRIRILIO.Services;
using HandyControl.Tools;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using Serilog.Context;
using System;
using System.IO;
using System.Windows;

namespace BRIRILIO
{
    public partial class App : Application
    {
        /// <summary>
        /// Built once in the static constructor, so GetService works from anywhere once the type is
        /// initialized.
        /// </summary>
        private static readonly IServiceProvider _services;
        public static T GetService<T>() => _services.GetRequiredService<T>();
        public static MonitorService Monitor => GetService<MonitorService>();

        static App()
        {
            IServiceCollection services = new ServiceCollection();
            services.AddSingleton<LoadWindow>();
            services.AddSingleton<MainWindow>();
            services.AddSingleton<MainWindowViewModel>();
            services.AddSingleton<MainMenuView>();
            services.AddSingleton<MainMenuViewModel>();
            services.AddSingleton<DeviceSelectionView>();
            services.AddSingleton<DeviceSelectionViewModel>();
            services.AddSingleton<SettingView>();
            services.AddSingleton<SettingViewModel>();
            services.AddSingleton<MonitorService>();
            services.AddSingleton<ApplicationService>();
            _services = services.BuildServiceProvider();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // If another instance already owns the named event, this call signals it and exits, so
            // logging and windows are never set up twice.
            _ = SingletonContext.Use("EFB3A4BB-B1C3-472E-8E71-5F362A2BCFA7");

            InitLogger();
            InitException();
            InitLang();

            // Not awaited, so OnStartup returns while ShowAsync carries on through its awaits.
            _ = GetService<ApplicationService>().ShowAsync();
        }

        private void InitLogger()
        {
            string logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "app.log");
            // At 8 MB the file rolls over and only 3 files are kept, which leaves at most about 24
            // MB of log.
            Log.Logger = new LoggerConfiguration()
                .WriteTo.File(logPath,
                    outputTemplate: "{Timestamp:yyyy-MM-dd HH:mm:ss} [{Level}] {Message:lj}{NewLine}{Exception}",
                    fileSizeLimitBytes: 8 * 1024 * 1024,
                    rollOnFileSizeLimit: true,
                    retainedFileCountLimit: 3)
                .CreateLogger();
        }

        private void InitException()
        {
            DispatcherUnhandledException += Current_DispatcherUnhandledException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException += TaskScheduler_UnobservedTaskException;
        }

        private void InitLang()
        {
            // Falls back to zh-CN when no language has been saved.
            string lang = RegistryConfig.Current.Language ?? "zh-CN";
            ConfigHelper.Instance.SetLang(lang);
            // Each language change is broadcast as a LanguageMessage so that subscribers can
            // refresh their text.
            HandyControl.Properties.Langs.LangProvider.Instance.LangChanged += (_, _) => WeakReferenceMessenger.Default.Send<LanguageMessage>();
        }

        private static void TaskScheduler_UnobservedTaskException(object? sender, System.Threading.Tasks.UnobservedTaskExceptionEventArgs e)
        {
            // Marking the exception as observed keeps it from escalating when the faulted task is
            // finalized.
            e.SetObserved();
            LogException(e.Exception);
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (e.ExceptionObject is Exception exception)
            {
                LogException(exception);
            }
        }

        private static void Current_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Setting Handled keeps the app running after a UI-thread exception.
            e.Handled = true;
            LogException(e.Exception);
        }

        private static void LogException(Exception exception)
        {
            // Only one level is unwrapped, so for a wrapper exception the inner exception's
            // message is shown and logged.
            if (exception.InnerException != null)
            {
                exception = exception.InnerException;
            }

            _ = MessageBox.Show(exception.Message, "App Exception", MessageBoxButton.OK, MessageBoxImage.Error);
            Log.Error(exception, "App Exception");
        }
    }
}
