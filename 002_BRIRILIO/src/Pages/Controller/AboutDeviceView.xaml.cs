/*
 * Code-behind that builds the about-device view and sets the injected AboutDeviceViewModel as its
 * data context.
 */
using System.Windows.Controls;
using BRIRILIO.Pages.Controller.ViewModel;

namespace BRIRILIO.Pages.Controller;

public partial class AboutDeviceView : UserControl
{
    public AboutDeviceView(AboutDeviceViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
    }
}
