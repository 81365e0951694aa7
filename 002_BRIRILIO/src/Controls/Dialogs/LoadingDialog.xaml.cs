/*
 * Code-behind for a loading dialog that only initialises its XAML.
 */
using System.Windows.Controls;

namespace BRIRILIO.Controls.Dialogs
{
    public partial class LoadingDialog
    {
        public LoadingDialog()
        {
            InitializeComponent();
        }
    }
}
