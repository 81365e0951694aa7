using System.Windows.Controls;
using BRIRILIO.Pages.Controller.ViewModel;

namespace BRIRILIO.Pages.Controller;

public partial class ModeSwitchView : UserControl
{
    public ModeSwitchView(ModeSwitchViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
    }
}
