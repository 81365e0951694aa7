using System.Windows.Controls;
using BRIRILIO.Pages.Controller.ViewModel;

namespace BRIRILIO.Pages.Controller;

public partial class ModelEditView : UserControl
{
    public ModelEditView(ModelEditViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
    }
}
