using System.Windows.Controls;
using BRIRILIO.Pages.Controller.ViewModel;

namespace BRIRILIO.Pages.Controller;

public partial class StartupChannelView : UserControl
{
    public StartupChannelView(StartupChannelViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
    }
}
