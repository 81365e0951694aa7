using System.Windows.Controls;
using BRIRILIO.Pages.Controller.ViewModel;

namespace BRIRILIO.Pages.Controller;

public partial class PaintView : UserControl
{
    public PaintView(PaintViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
    }
}
