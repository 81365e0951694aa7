/*
 * Code-behind for the device menu view: it sets the injected view model as data context and runs
 * its UnloadCommand each time the control is unloaded.
 */
using System.Windows.Controls;
using BRIRILIO.Pages.Controller.ViewModel;

namespace BRIRILIO.Pages.Controller;

public partial class DeviceMenuView : UserControl
{
    public DeviceMenuView(DeviceMenuViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
        Unloaded += (_, _) => viewModel.UnloadCommand.Execute(null);
    }
}
