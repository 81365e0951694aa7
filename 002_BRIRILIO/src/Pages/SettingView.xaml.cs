/*
 * Code-behind that creates the settings view and sets the injected SettingViewModel as its data
 * context.
 */
using System.Windows.Controls;
using BRIRILIO.Pages.ViewModel;

namespace BRIRILIO.Pages;

public partial class SettingView : UserControl
{
    public SettingView(SettingViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
    }
}
