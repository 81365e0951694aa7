/*
 * Lets the user pick an RGB device from a searchable list, or a general LED strip with an entered
 * LED count, and reports the choice as a bubbling Selection event. The constructor drops devices
 * of type 0 and keeps the rest in a fixed array. They are shown through an observable collection
 * that each search rebuilds from that array. The Confirm command ends in the Selection event and
 * the Cancel command in the Cancel event.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BRIRILIO.Model.Controller.ViewObject;
using HandyControl.Data;
using HandyControl.Interactivity;

namespace BRIRILIO.Controls.Dialogs
{
    public partial class DeviceSelectionDialog : UserControl
    {
        #region Events

        public static readonly RoutedEvent SelectionEvent = EventManager.RegisterRoutedEvent(nameof(Selection),
            RoutingStrategy.Bubble, typeof(EventHandler<FunctionEventArgs<object>>), typeof(DeviceSelectionDialog));

        public event EventHandler<FunctionEventArgs<object>> Selection
        {
            add => AddHandler(SelectionEvent, value);
            remove => RemoveHandler(SelectionEvent, value);
        }

        public static readonly RoutedEvent CancelEvent = EventManager.RegisterRoutedEvent(nameof(Cancel),
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(DeviceSelectionDialog));

        public event RoutedEventHandler Cancel
        {
            add => AddHandler(CancelEvent, value);
            remove => RemoveHandler(CancelEvent, value);
        }

        #endregion

        #region Fields

        /// <summary>
        /// Full filtered list; it is never changed after construction, so every search filters from
        /// all devices.
        /// </summary>
        private readonly RGBDeviceModel[] deviceSelectionArray;
        private readonly ObservableCollection<RGBDeviceModel> deviceSelectionCollection;

        #endregion

        #region Constructors

        public DeviceSelectionDialog(IEnumerable<RGBDeviceModel> selections)
        {
            InitializeComponent();

            // binding command
            CommandBindings.Add(new CommandBinding(ControlCommands.Confirm, OnConfirm));
            CommandBindings.Add(new CommandBinding(ControlCommands.Cancel, OnCancel));

            // filter device categories that may not be needed
            var items = from RGBDeviceModel x in selections
                where x.DeviceType != 0
                select x;
            // pre-put the massive device collection into an array as the 'Cache'
            deviceSelectionArray = items.ToArray();
            // setup the deviceList binding
            deviceSelectionCollection = new ObservableCollection<RGBDeviceModel>();
            DeviceList.ItemsSource = deviceSelectionCollection;

            // Initial refresh
            ProcessSearchList(null);
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Rebuilds the visible list. Null, empty or whitespace text shows every device; otherwise
        /// only devices whose Text contains the search text are shown, with an ordinal,
        /// case-sensitive comparison.
        /// </summary>
        private void ProcessSearchList(string searchText)
        {
            deviceSelectionCollection.Clear();
            if (string.IsNullOrWhiteSpace(searchText))
            {
                foreach (var r in deviceSelectionArray) deviceSelectionCollection.Add(r);
            }
            else
            {
                foreach (var r in deviceSelectionArray)
                {
                    if (r.Text.Contains(searchText)) deviceSelectionCollection.Add(r);
                }
            }
        }

        private void SearchBar_SearchStarted(object sender, FunctionEventArgs<string> e)
        {
            ProcessSearchList(e.Info);
        }

        #endregion

        /// <summary>
        /// The command parameter decides the payload: the string "General" sends the entered LED
        /// count converted to UInt16, and an RGBDeviceModel sends that model. Any other parameter
        /// raises nothing.
        /// </summary>
        private void OnConfirm(object sender, ExecutedRoutedEventArgs e)
        {
            // ReSharper disable once ConvertTypeCheckToNullCheck
            var isString = e.Parameter is string;
            if (isString)
                switch (e.Parameter)
                {
                    case "General":
                        RaiseEvent(new FunctionEventArgs<object>(SelectionEvent, this)
                            { Info = Convert.ToUInt16(GeneralLEDCountInput.Value) });
                        return;
                }
            else
                switch (e.Parameter)
                {
                    case RGBDeviceModel model:
                        RaiseEvent(new FunctionEventArgs<object>(SelectionEvent, this) { Info = model });
                        return;
                }
        }

        /// <summary>
        /// Raises Cancel with this control as the source, so the host can close the dialog.
        /// </summary>
        private void OnCancel(object sender, ExecutedRoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(CancelEvent, this));
        }
    }
}
