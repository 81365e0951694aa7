/*
 * Dialog that only shows a status message passed in through SetDisplayText.
 */
using System.Windows.Controls;

namespace BRIRILIO.Controls.Dialogs;

public partial class UpgradeDialog
{
    public UpgradeDialog()
    {
        InitializeComponent();
    }

    public void SetDisplayText(string text)
    {
        StatusText.Text = text;
    }
}
