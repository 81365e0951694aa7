/*
 * Holds one LED point's index, X/Y position and selection flag as bindable properties; each setter
 * goes through SetProperty, which raises change notifications only when the new value differs from
 * the stored one.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace BRIRILIO.Pages.Controller.ViewModel;

public class LedPointModel : ObservableObject
{
    private int _index;
    public int Index
    {
        get => _index;
        set => SetProperty(ref _index, value);
    }

    private int _x;
    public int X
    {
        get => _x;
        set => SetProperty(ref _x, value);
    }

    private int _y;
    public int Y
    {
        get => _y;
        set => SetProperty(ref _y, value);
    }

    private bool _isSelected;
    public bool IsSelected
    {
        get => _isSelected;
        set => SetProperty(ref _isSelected, value);
    }
}
