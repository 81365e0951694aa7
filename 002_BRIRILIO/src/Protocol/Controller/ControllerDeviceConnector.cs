/*
 * Keeps ConnectedDevices in step with attached HID controllers whose IDs appear in
 * DeviceInfo.Controllers. A 5-second timer, HidSharp's device-list change event and
 * ManualRefreshDevice all lead to QueueRefreshDevice, which lets one refresh run at a time. A
 * refresh opens newly seen devices and closes those that have gone, raising DeviceAdded or
 * DeviceRemoved for each. TryRemoveDevice takes the same lock, so it waits for a running refresh.
 */
using BRIRILIO.Protocol.Interface;
using HidSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ValueType = System.ValueType;

namespace BRIRILIO.Protocol.Controller
{
    public class ControllerDeviceConnector : IDeviceConnector
    {
        private readonly object _refreshLock;
        private readonly System.Timers.Timer _refreshTimer;

        public event EventHandler<IDeviceConnection> DeviceAdded;
        public event EventHandler<IDeviceConnection> DeviceRemoved;
        public List<ControllerBRIRILIODevice> ConnectedDevices { get; private set; } = new List<ControllerBRIRILIODevice>();
        
        public ControllerDeviceConnector()
        {
            this._refreshLock = new object();
            this._refreshTimer = new System.Timers.Timer();
            _refreshTimer.Elapsed += OnRefreshTimerElapsed;
            _refreshTimer.Interval = 5000;
            _refreshTimer.Enabled = true;

            DeviceList.Local.Changed += OnLocalChanged;
        }

        private void OnRefreshTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            QueueRefreshDevice();
        }

        private void OnLocalChanged(object sender, DeviceListChangedEventArgs e)
        {
            QueueRefreshDevice();
        }

        public async Task ManualRefreshDevice()
        {
            await Task.Run(QueueRefreshDevice);
        }

        private void QueueRefreshDevice()
        {
            // TryEnter does not wait. A trigger that arrives during a refresh is dropped,
            // including a manual one, and a later timer tick or change event catches up.
            if (System.Threading.Monitor.TryEnter(_refreshLock))
            {
                try
                {
                    RefreshDevice();
                }
                finally
                {
                    System.Threading.Monitor.Exit(_refreshLock);
                }
            }
        }

        public void TryRemoveDevice(IDeviceConnection device)
        {
            if (device is ControllerBRIRILIODevice controllerBRIRILIODevice)
            {
                lock (_refreshLock)
                {
                    controllerBRIRILIODevice.Close();
                    ConnectedDevices.Remove(controllerBRIRILIODevice);
                    DeviceRemoved?.Invoke(this, device);
                }
            }
        }

        private void RefreshDevice()
        {
            var newDevicesHid = new List<ControllerBRIRILIODevice>();
            // Clone collection in a thread safe manner
            var connectedPaths = new HashSet<string>(ConnectedDevices.Select(c => c.Stream.Device.DevicePath));

            // ToDictionary throws if two entries share the same vendor and product ID pair.
            var deviceInfoDictionary = DeviceInfo.Controllers.ToDictionary(c => (c.DeviceVendorId, c.DeviceProductId));

            foreach (var device in DeviceList.Local.GetHidDevices())
            {
                if (deviceInfoDictionary.TryGetValue((device.VendorID, device.ProductID), out var deviceInfo))
                {
                    // Paths still present are struck off, so after the loop connectedPaths holds
                    // only devices that have vanished.
                    if (connectedPaths.Contains(device.DevicePath))
                    {
                        connectedPaths.Remove(device.DevicePath);
                        continue;
                    }

                    // A device that fails to open or to answer is skipped this round and tried
                    // again on the next refresh.
                    if (deviceInfo.TryOpen(device, out var bririlioDevice))
                    {
                        newDevicesHid.Add(bririlioDevice);
                    }
                }
            }

            foreach (var device in newDevicesHid)
            {
                ConnectedDevices.Add(device);
                DeviceAdded?.Invoke(this, device);
            }

            // ToArray snapshots the matches, because removing from ConnectedDevices while
            // enumerating the Where query would throw.
            foreach (var device in ConnectedDevices.Where(c => connectedPaths.Contains(c.Stream.Device.DevicePath)).ToArray())
            {
                device.Close();
                ConnectedDevices.Remove(device);
                DeviceRemoved?.Invoke(this, device);
            }
        }

    }
}
