using System;
using System.Threading.Tasks;

namespace BRIRILIO.Protocol.Interface;

/// <summary>
/// Finds the controllers of one kind and reports those that connect and disconnect.
/// </summary>
public interface IDeviceConnector
{
    event EventHandler<IDeviceConnection> DeviceAdded;

    event EventHandler<IDeviceConnection> DeviceRemoved;

    Task ManualRefreshDevice();

    void TryRemoveDevice(IDeviceConnection device);
}
