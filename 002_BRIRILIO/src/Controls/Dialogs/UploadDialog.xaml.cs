/*
 * A border-based dialog whose status line is replaced by each SetStatus call with the given text.
 */
using System.Windows;
using System.Windows.Controls;

namespace BRIRILIO.Controls.Dialogs
{
    /// <summary>
    /// UploadDialog.xaml 的交互逻辑
    /// </summary>
    public partial class UploadDialog : Border
    {
        public UploadDialog()
        {
            InitializeComponent();
        }

        public void SetStatus(string status)
        {
            statusText.Text = status;
        }
    }
}
