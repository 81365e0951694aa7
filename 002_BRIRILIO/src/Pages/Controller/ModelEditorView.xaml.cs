using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using BRIRILIO.Controls;
using BRIRILIO.Pages.Controller.ViewModel;

namespace BRIRILIO.Pages.Controller;

/// <summary>
/// A click on an empty cell adds a LED there, a click on a LED selects it and a drag moves it; a
/// double click removes the last LED.
/// </summary>
public partial class ModelEditorView : UserControl
{
    private readonly ModelEditorViewModel _viewModel;
    private LedPointModel _draggedLed;

    public ModelEditorView(ModelEditorViewModel viewModel)
    {
        InitializeComponent();
        DataContext = _viewModel = viewModel;
    }

    private (int X, int Y) GetCell(MouseEventArgs e)
    {
        var position = e.GetPosition(LedMap);
        return ((int)Math.Floor(position.X / LedCanvas.CellSize), (int)Math.Floor(position.Y / LedCanvas.CellSize));
    }

    private void OnCanvasMouseDown(object sender, MouseButtonEventArgs e)
    {
        var (x, y) = GetCell(e);
        var led = _viewModel.LedPoints.FirstOrDefault(p => p.X == x && p.Y == y);
        if (led == null)
        {
            _viewModel.AddLedAt(x, y);
        }
        else if (e.ClickCount == 2)
        {
            _viewModel.DoubleClickRemoveLed(led);
        }
        else
        {
            _viewModel.SelectLed(led);
            _draggedLed = led;
            LedMap.CaptureMouse();
        }
        e.Handled = true;
    }

    private void OnCanvasMouseMove(object sender, MouseEventArgs e)
    {
        if (_draggedLed != null)
        {
            var (x, y) = GetCell(e);
            _viewModel.MoveLed(_draggedLed, x, y);
        }
    }

    private void OnCanvasMouseUp(object sender, MouseButtonEventArgs e)
    {
        _draggedLed = null;
        LedMap.ReleaseMouseCapture();
    }
}
