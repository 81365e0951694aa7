using BRIRILIO.Pages.ViewModel;
using HandyControl.Controls;
using System;
using System.Windows;

namespace BRIRILIO
{
    public partial class MainWindow : HandyControl.Controls.Window
    {
        public MainWindow(MainWindowViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
            // Set explicitly because the first window shown is the load window, and the
            // single-instance listener restores Application.Current.MainWindow.
            Application.Current.MainWindow = this;
            // Created now, so the tray icon is there after a silent start that never shows this window.
            NotifyIcon.ForceCreate(false);
        }

        private void NotifyIconShowClick(object sender, RoutedEventArgs e) => Show();
        /// <summary>
        /// Exits the whole process, including the background monitor and single-instance threads,
        /// which would otherwise keep running.
        /// </summary>
        private void NotifyIconExitClick(object sender, RoutedEventArgs e) => Environment.Exit(0);
    }
}
