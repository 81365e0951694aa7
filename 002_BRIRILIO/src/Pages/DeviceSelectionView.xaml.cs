/*
 * Code-behind that creates the device selection view and sets the injected
 * DeviceSelectionViewModel as its data context.
 */
using System.Windows.Controls;
using BRIRILIO.Pages.ViewModel;

namespace BRIRILIO.Pages;

public partial class DeviceSelectionView : UserControl
{
    public DeviceSelectionView(DeviceSelectionViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
    }
}
