using CommunityToolkit.Mvvm.Messaging;
using BRIRILIO.Message;
using BRIRILIO.Model.Controller.View;
using BRIRILIO.Model.Controller.ViewObject;
using BRIRILIO.Protocol.Interface;
using HidSharp;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;

namespace BRIRILIO.Protocol
{
    public class DeviceProvider
    {
        public static DeviceProvider Default { get; } = new DeviceProvider();

        public IDeviceConnection CurrentDevice { get; private set; }

        public System.Collections.ObjectModel.ObservableCollection<IDeviceConnection> ConnectedDevices { get; } = new System.Collections.ObjectModel.ObservableCollection<IDeviceConnection>();

        private readonly object _listLock = new object();

        private readonly IDeviceConnector[] _connector = new IDeviceConnector[] { new Controller.ControllerDeviceConnector() };

        public DeviceProvider()
        {
            // Lets WPF bindings read ConnectedDevices from any thread, because connector events
            // add and remove items off the UI thread while holding _listLock.
            BindingOperations.EnableCollectionSynchronization(ConnectedDevices, _listLock);

            foreach (var deviceConnector in _connector)
            {
                deviceConnector.DeviceAdded += OnDeviceAdded;
                deviceConnector.DeviceRemoved += OnDeviceRemoved;
            }
        }

        private void OnDeviceRemoved(object sender, IDeviceConnection e)
        {
            // Runs on the connector's refresh thread, so the lock has to be the one registered for
            // collection synchronization.
            lock (_listLock) ConnectedDevices.Remove(e);
        }

        private void OnDeviceAdded(object sender, IDeviceConnection e)
        {
            lock (_listLock) ConnectedDevices.Add(e);
        }

        /// <summary>
        /// Copies the list under the lock and then runs the action outside it, so a slow action
        /// never blocks device add or remove events.
        /// </summary>
        public void LockList(Action<IDeviceConnection[]> action)
        {
            IDeviceConnection[] snapshot = null;
            lock (_listLock)
            {
                snapshot = ConnectedDevices.ToArray();
            }
            action(snapshot);
        }

        /// <summary>
        /// Each connector only removes devices of its own type, so passing the device to every
        /// connector is harmless.
        /// </summary>
        public void TryRemoveDevice(IDeviceConnection device)
        {
            foreach (var deviceConnector in _connector)
            {
                deviceConnector.TryRemoveDevice(device);
            }
        }

        #region IOC Context
        // Sym-linking the device with its services, then get constructed back.
        private object CreateDeviceServices(IDeviceConnection device)
        {
            var serviceProvider = new Microsoft.Extensions.DependencyInjection.ServiceCollection();
            // The device registers its own services and reports which type to resolve, so the
            // caller never needs to know the concrete view model type.
            device.AddService(serviceProvider,out var serviceType);
            return serviceProvider.BuildServiceProvider().GetRequiredService(serviceType);
        }

        public async System.Threading.Tasks.Task ManualRefreshDevice()
        {
            foreach (var deviceConnector in _connector)
            {
                await deviceConnector.ManualRefreshDevice();
            }
        }

        /// <summary>
        /// Destroys the IOC context of the current device.
        /// </summary>
        /// <param name="Closed">The event handler that was linked to device.Closed in CreateDeviceIOC.</param>
        public void DestroyDeviceIOC(EventHandler Closed)
        {
            var device = CurrentDevice;
            if (device != null)
            {
                // Only detaches the handler; the current device is not closed here.
                device.Closed -= Closed;
            }
            CurrentDevice = null;
        }

        /// <summary>
        /// Initial IOC context for separate module.
        /// </summary>
        /// <param name="Closed">The event handler that linking to device.Closed in the newly created IOC.</param>
        /// <returns>The serviceProvider: Microsoft.Extensions.DependencyInjection.ServiceProvider in this case. </returns>
        public object CreateDeviceIOC(IDeviceConnection device , EventHandler Closed)
        {
            // CurrentDevice is replaced without detaching a handler from the previous one, so
            // callers should call DestroyDeviceIOC first.
            CurrentDevice = device;
            CurrentDevice.Closed += Closed;

            // Create a new one.
            return CreateDeviceServices(device);
        }
        #endregion
    }
}
