/*
 * Exposes the connected-device collection held by DeviceProvider.Default for binding, so additions
 * and removals made there show up in the device list.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using BRIRILIO.Protocol;
using BRIRILIO.Protocol.Interface;

namespace BRIRILIO.Pages.ViewModel;

public class DeviceSelectionViewModel : ObservableObject
{
    public ObservableCollection<IDeviceConnection> Devices => DeviceProvider.Default.ConnectedDevices;
}
