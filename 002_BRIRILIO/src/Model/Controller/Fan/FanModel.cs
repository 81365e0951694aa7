/*
 * View model for one fan's setting. Changing FanValue or FanStatic raises PropertyCommitted, so a
 * listener can write the change to the device. The WithoutUpdate setters change the same fields
 * but only raise PropertyChanged, which suits values read back from the device. FanSpeed is a
 * generated observable property holding the speed text, starting at "0 RPM".
 */
using CommunityToolkit.Mvvm.ComponentModel;
using BRIRILIO.Model.Controller.ViewObject;
using HandyControl.Properties.Langs;
using System;
using System.Windows;

namespace BRIRILIO.Model.Controller.Fan;

using ModeModel = BRIRILIO.Model.Controller.ViewObject.ModeModel;

public partial class FanModel(int fanIndex, byte fanValue, ModeModel fanStatic) : LocalizationModel
{
    private int _fanIndex = fanIndex;
    private byte fanValue = fanValue;
    private ModeModel fanStatic = fanStatic;

    [ObservableProperty]
    private string _fanSpeed = "0 RPM";

    public event EventHandler PropertyCommitted;

    /// <summary>
    /// Formats the localized template with the fan index each time it is read.
    /// </summary>
    public string Text => string.Format(LangProvider.Instance.FanModelFixed, FanIndex);

    public int FanIndex => _fanIndex;

    public byte FanValue
    {
        get { return fanValue; }
        set
        {
            fanValue = value;
            CommitEdit();
        }
    }

    /// <summary>
    /// This is for refreshing from the device: it updates the binding without raising
    /// PropertyCommitted, so no write-back loop starts.
    /// </summary>
    public byte FanValueWithoutUpdate
    {
        set
        {
            fanValue = value;
            OnPropertyChanged(nameof(FanValue));
        }
    }

    public ModeModel FanStatic
    {
        get { return fanStatic; }
        set
        {
            fanStatic = value;
            // Visibility depends on the mode, so it is announced again whenever the mode changes.
            OnPropertyChanged(nameof(FanValueVisibility));
            CommitEdit();
        }
    }

    public ModeModel FanStaticWithoutUpdate
    {
        set
        {
            fanStatic = value;
            OnPropertyChanged(nameof(FanStatic));
            OnPropertyChanged(nameof(FanValueVisibility));
        }
    }

    /// <summary>
    /// The value editor is visible only when the mode's Type is 1; a null mode also collapses it.
    /// </summary>
    public Visibility FanValueVisibility => FanStatic?.Type switch
    {
        1 => Visibility.Visible,
        _ => Visibility.Collapsed
    };

    /// <summary>
    /// Public, so callers can raise PropertyCommitted without changing a value.
    /// </summary>
    public void CommitEdit()
    {
        PropertyCommitted?.Invoke(this, EventArgs.Empty);
    }
}
