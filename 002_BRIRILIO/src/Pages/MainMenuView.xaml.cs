/*
 * Code-behind that creates the main menu view and sets MainMenuViewModel as its data context.
 */
using System.Windows.Controls;
using BRIRILIO.Pages.ViewModel;

namespace BRIRILIO.Pages;

public partial class MainMenuView : UserControl
{
    public MainMenuView(MainMenuViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
    }
}
