using System.Windows.Controls;
using System.Windows.Input;
using BRIRILIO.Pages.Controller.ViewModel;

namespace BRIRILIO.Pages.Controller;

/// <summary>
/// A click on a cell turns it on or off.
/// </summary>
public partial class ShapeEditorView : UserControl
{
    private readonly ShapeEditorViewModel _viewModel;

    public ShapeEditorView(ShapeEditorViewModel viewModel)
    {
        InitializeComponent();
        DataContext = _viewModel = viewModel;
        // Clearing or loading may refill the same array, which the binding alone would not show.
        viewModel.PropertyChanged += (_, e) =>
        {
            if (e.PropertyName == nameof(ShapeEditorViewModel.Cells))
            {
                CellGrid.Items.Refresh();
            }
        };
    }

    private void OnCellMouseDown(object sender, MouseButtonEventArgs e)
    {
        if (ItemsControl.ContainerFromElement(CellGrid, (System.Windows.DependencyObject)e.OriginalSource) is ContentPresenter cell)
        {
            var index = CellGrid.ItemContainerGenerator.IndexFromContainer(cell);
            _viewModel.Cells[index] = !_viewModel.Cells[index];
            cell.Content = _viewModel.Cells[index];
        }
    }
}
