using System.Windows.Controls;
using BRIRILIO.Pages.Controller.ViewModel;

namespace BRIRILIO.Pages.Controller;

public partial class StartupEffectView : UserControl
{
    public StartupEffectView(StartupEffectViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
    }
}
