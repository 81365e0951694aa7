/*
 * Adds two DataGrid editing behaviors. AcceptReturn, set on a DataGrid, turns Return into a row
 * commit. IsSingleClickEdit, set on each DataGridCell, selects the row and acts on the first left
 * press instead of needing a second click. Checkbox cells toggle in place, combo box cells enter
 * edit and open their drop-down, and other cells enter edit unless they are read-only. The owning
 * grid is found by walking up the visual tree from the cell.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace BRIRILIO.Controls.Attachs;

public static class DataGridAttach
{
    // Enter Key
    public static readonly DependencyProperty AcceptReturnProperty = DependencyProperty.RegisterAttached(
        "AcceptReturn", typeof(bool),
        typeof(DataGridAttach),
        new PropertyMetadata(false, OnAcceptReturnChanged));

    // Single Click
    public static readonly DependencyProperty IsSingleClickEditProperty = DependencyProperty.RegisterAttached(
        "IsSingleClickEdit", typeof(bool),
        typeof(DataGridAttach),
        new PropertyMetadata(false, OnIsSingleClickEditChanged));

    public static bool GetAcceptReturn(DependencyObject obj)
    {
        return (bool)obj.GetValue(AcceptReturnProperty);
    }

    public static void SetAcceptReturn(DependencyObject obj, bool value)
    {
        obj.SetValue(AcceptReturnProperty, value);
    }

    /// <summary>
    /// True subscribes and false unsubscribes; the handler is attached only for DataGrid targets.
    /// </summary>
    private static void OnAcceptReturnChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is DataGrid dataGrid)
        {
            if ((bool)e.NewValue)
            {
                dataGrid.PreviewKeyDown += OnDataGridPreviewKeyDown;
            }
            else
            {
                dataGrid.PreviewKeyDown -= OnDataGridPreviewKeyDown;
            }
        }
    }


    /// <summary>
    /// The row is committed and edit mode is left. Marking the key handled at the preview stage
    /// keeps the grid's own Return handling from acting on it.
    /// </summary>
    private static void OnDataGridPreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Return)
        {
            ((DataGrid)sender).CommitEdit(DataGridEditingUnit.Row, true);
            e.Handled = true;
        }
    }

    public static bool GetIsSingleClickEdit(DependencyObject obj)
    {
        return (bool)obj.GetValue(IsSingleClickEditProperty);
    }

    public static void SetIsSingleClickEdit(DependencyObject obj, bool value)
    {
        obj.SetValue(IsSingleClickEditProperty, value);
    }

    /// <summary>
    /// Only DataGridCell targets are hooked. Removing the handler first keeps repeated true values
    /// from adding it twice.
    /// </summary>
    private static void OnIsSingleClickEditChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is DataGridCell cell)
        {
            cell.PreviewMouseLeftButtonDown -= OnCellPreviewMouseLeftButtonDown;
            if ((bool)e.NewValue)
            {
                cell.PreviewMouseLeftButtonDown += OnCellPreviewMouseLeftButtonDown;
            }
        }
    }

    private static void OnCellPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        if (sender is not DataGridCell cell)
        {
            return;
        }

        // 如果cell处于编辑状态
        if (cell.IsEditing)
        {
            // An editing cell gets the press unhandled so its editing element can receive it.
            return;
        }

        // 选中行
        SelectRow(cell);
        // A checkbox cell flips on the first click and writes straight to the source, so no edit
        // mode is entered and no later commit is needed; a read-only one is left as it is.
        if (cell.Column is DataGridCheckBoxColumn)
        {
            if (cell.Content is CheckBox checkBox && !cell.IsReadOnly)
            {
                checkBox.IsChecked = !checkBox.IsChecked;
                checkBox.GetBindingExpression(ToggleButton.IsCheckedProperty)?.UpdateSource();
            }

            // The press is marked handled even for a read-only checkbox cell, so the click never
            // starts an edit there.
            e.Handled = true;
        }
        else if (cell.Column is DataGridComboBoxColumn)
        {
            // Focusing the cell makes it the grid's current cell, which BeginEdit acts on.
            cell.Focus();
            var dataGrid = FindParentDataGrid(cell);
            if (dataGrid != null)
            {
                dataGrid.BeginEdit(e);
                // Opening the drop-down is deferred because the ComboBox only becomes the cell's
                // content after the switch to the editing template.
                cell.Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(() =>
                {
                    if (cell.Content is ComboBox comboBox)
                    {
                        comboBox.IsDropDownOpen = true;
                    }
                }));
            }

            e.Handled = true;
        }
        else
        {
            // Read-only cells return without marking the press handled, so the grid's normal click
            // handling still runs.
            if (cell.IsReadOnly)
            {
                return;
            }

            cell.Focus();
            var dataGrid = FindParentDataGrid(cell);
            if (dataGrid != null)
            {
                dataGrid.BeginEdit(e);
            }

            e.Handled = true;
        }
    }

    /// <summary>
    /// Cells without a DataContext are skipped. The selection is assigned only when a different
    /// item is selected.
    /// </summary>
    private static void SelectRow(DataGridCell cell)
    {
        if (cell.DataContext == null)
        {
            return;
        }

        var dataGrid = FindParentDataGrid(cell);
        if (dataGrid == null)
        {
            return;
        }

        // 如果行未被选中，则进行选中
        if (!Equals(dataGrid.SelectedItem, cell.DataContext))
        {
            dataGrid.SelectedItem = cell.DataContext;
        }
    }

    /// <summary>
    /// The search starts at the parent, so the child itself is never returned; null comes back when
    /// no DataGrid is among its ancestors.
    /// </summary>
    private static DataGrid? FindParentDataGrid(DependencyObject child)
    {
        var parent = VisualTreeHelper.GetParent(child);
        while (parent != null)
        {
            if (parent is DataGrid dataGrid)
            {
                return dataGrid;
            }

            parent = VisualTreeHelper.GetParent(parent);
        }

        return null;
    }
}
