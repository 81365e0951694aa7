/*
 * Shows update details in a dialog. The version line and button captions come from language keys,
 * and the log text comes from the UpdateHelper. The upgrade button closes the dialog and then runs
 * the supplied action.
 */
using BRIRILIO.Helper;
using HandyControl.Controls;
using HandyControl.Properties.Langs;
using System;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;

namespace BRIRILIO.Controls.Dialogs
{
    /// <summary>
    /// UpdateLogDialog.xaml 的交互逻辑
    /// </summary>
    public partial class UpdateLogDialog : UserControl
    {
        private Action updateAction;

        public UpdateLogDialog(
            UpdateHelper helper,
            string updateKey, 
            string applyKey,
            string cancelKey,
            Action updateAction)
        {
            InitializeComponent();
            this.updateAction = updateAction;
            // If the helper has no version, only the label and a trailing space appear.
            versionContent.Text = LangProvider.GetLang(updateKey) + " " + helper.Version?.ToString();
            logContent.Text = helper.Log;
            applyButton.Content = LangProvider.GetLang(applyKey);
            cancelButton.Content = LangProvider.GetLang(cancelKey);
        }

        private void Close(object sender, RoutedEventArgs e)
        {
            Dialog.Close("Main");
        }

        private void Upgrade(object sender, RoutedEventArgs e)
        {
            // The dialog hosted under the Main token is closed before the action runs.
            Dialog.Close("Main");
            updateAction.Invoke();
        }
    }
}
