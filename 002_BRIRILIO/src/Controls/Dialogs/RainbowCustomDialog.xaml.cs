/*
 * Dialog for editing a custom gradient as an ordered list of color nodes with byte offsets from 0
 * to 255. The list is shown through the ColorNodes control. Each node's PropertyChanged goes to
 * one handler that enforces the rules and then rebuilds RainbowBrush. The rules pin the end nodes
 * to 0 and 255, give both ends the same color, and keep each inner offset between its neighbours.
 * Add and Remove work just before the last node. Cancel and Apply detach the handlers before
 * raising the Canceled or Determined routed event; Determined carries the nodes as an array.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using BRIRILIO.Helper;
using BRIRILIO.Model.Controller.ViewObject;
using HandyControl.Data;
using HandyControl.Properties.Langs;

namespace BRIRILIO.Controls.Dialogs;

public partial class RainbowCustomDialog
{
    /// <summary>
    /// Both events bubble, so a container of the dialog can handle them.
    /// </summary>
    public static readonly RoutedEvent CanceledEvent =
        EventManager.RegisterRoutedEvent(nameof(Canceled), RoutingStrategy.Bubble,
            typeof(EventHandler<RoutedEventArgs>), typeof(RainbowCustomDialog));

    public static readonly RoutedEvent DeterminedEvent =
        EventManager.RegisterRoutedEvent(nameof(Determined), RoutingStrategy.Bubble,
            typeof(EventHandler<FunctionEventArgs<RainbowColorNodeModel[]>>), typeof(RainbowCustomDialog));

    private readonly ObservableCollection<RainbowColorNodeModel> _colorNodes;
    private readonly RainbowModel _customRainbow;

    public RainbowCustomDialog(RainbowModel customRainbow)
    {
        InitializeComponent();
        _customRainbow = customRainbow;
        // A null list or one with fewer than two nodes falls back to black from 0 to 255, because
        // the rules need two end nodes.
        if (_customRainbow.ColorNodes?.Length >= 2)
        {
            _colorNodes = new ObservableCollection<RainbowColorNodeModel>(_customRainbow.ColorNodes);
        }
        else
        {
            _colorNodes = new ObservableCollection<RainbowColorNodeModel>
            {
                new(Colors.Black, 0),
                new(Colors.Black, 255)
            };
        }

        ColorNodes.ItemsSource = _colorNodes;
        AddChangedEvent();
        UpdateRainbow();
    }

    public event EventHandler<RoutedEventArgs> Canceled
    {
        add => AddHandler(CanceledEvent, value);
        remove => RemoveHandler(CanceledEvent, value);
    }

    public event EventHandler<FunctionEventArgs<RainbowColorNodeModel[]>> Determined
    {
        add => AddHandler(DeterminedEvent, value);
        remove => RemoveHandler(DeterminedEvent, value);
    }

    private void UpdateRainbow()
    {
        var brush = RainbowBrush;
        var stops = new GradientStopCollection();
        // Byte offsets are divided by 255 to fit GradientStop's 0 to 1 range; for example, offset
        // 51 becomes 0.2.
        foreach (var gradientStop in _colorNodes.Select(x => new GradientStop(x.Color, x.Offset / 255.0)))
        {
            stops.Add(gradientStop);
        }

        brush.GradientStops = stops;
    }

    private void AddChangedEvent()
    {
        foreach (var colorNode in _colorNodes)
        {
            colorNode.PropertyChanged += ColorNodePropertyChanged;
        }
    }

    private void RemoveChangedEvent()
    {
        foreach (var colorNode in _colorNodes)
        {
            colorNode.PropertyChanged -= ColorNodePropertyChanged;
        }
    }


    private void ColorNodePropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        var colorNode = (RainbowColorNodeModel)sender!;
        var indexOf = _colorNodes.IndexOf(colorNode);
        switch (e.PropertyName)
        {
            case nameof(RainbowColorNodeModel.Color):
                // Changing either end's color copies it to the other end.
                if (indexOf == 0)
                {
                    _colorNodes.Last().Color = colorNode.Color;
                }
                else if (indexOf == _colorNodes.Count - 1)
                {
                    _colorNodes.First().Color = colorNode.Color;
                }

                break;
            case nameof(RainbowColorNodeModel.Offset):
                // Each corrected Offset is assigned through the property, so it raises
                // PropertyChanged and re-enters this handler.
                if (indexOf == 0)
                {
                    colorNode.Offset = 0;
                }
                else if (indexOf == _colorNodes.Count - 1)
                {
                    colorNode.Offset = 255;
                }
                else
                {
                    var prevColorNode = _colorNodes[indexOf - 1];
                    var nextColorNode = _colorNodes[indexOf + 1];
                    // Example: with neighbours at 10 and 20, a value of 25 becomes 19 and a value
                    // of 5 becomes 11.
                    if (colorNode.Offset >= nextColorNode.Offset)
                    {
                        colorNode.Offset = Convert.ToByte(nextColorNode.Offset - 1);
                    }

                    if (colorNode.Offset <= prevColorNode.Offset)
                    {
                        colorNode.Offset = Convert.ToByte(prevColorNode.Offset + 1);
                    }
                }

                break;
        }

        UpdateRainbow();
    }

    private void AddClick(object sender, RoutedEventArgs e)
    {
        // The dialog allows at most 15 nodes.
        if (_colorNodes.Count >= 15)
        {
            GrowlHelper.Warning(LangProvider.Instance.RainbowCustomDialogMaxNodeMsg);
            return;
        }

        // A new node goes right before the last node, one step above the node before it; nodes at
        // 0, 100 and 255 gain one at 101. Nothing is added when that node is at 254 or higher,
        // since no offset is left below 255.
        var before = _colorNodes[_colorNodes.Count - 2];
        if (before.Offset >= 254)
        {
            return;
        }

        var offset = Convert.ToByte(before.Offset + 1);
        var create = new RainbowColorNodeModel(Colors.Black, offset);
        // AddChangedEvent only covered the starting nodes, so each new node must be hooked here.
        create.PropertyChanged += ColorNodePropertyChanged;
        _colorNodes.Insert(_colorNodes.Count - 1, create);
        UpdateRainbow();
    }

    private void RemoveClick(object sender, RoutedEventArgs e)
    {
        if (_colorNodes.Count <= 2)
        {
            GrowlHelper.Warning(LangProvider.Instance.RainbowCustomDialogMinNodeMsg);
            return;
        }

        // The node just before the last one is removed. The count check keeps the two end nodes.
        var colorNode = _colorNodes[_colorNodes.Count - 2];
        colorNode.PropertyChanged -= ColorNodePropertyChanged;
        _colorNodes.Remove(colorNode);
        UpdateRainbow();
    }

    private void CancelClick(object sender, RoutedEventArgs e)
    {
        // With the handlers detached, later changes to the nodes no longer reach this dialog.
        RemoveChangedEvent();
        RaiseEvent(new RoutedEventArgs(CanceledEvent));
    }

    private void ApplyClick(object sender, RoutedEventArgs e)
    {
        RemoveChangedEvent();
        RaiseEvent(new FunctionEventArgs<RainbowColorNodeModel[]>(DeterminedEvent, this)
        {
            Info = _colorNodes.ToArray()
        });
    }
}
