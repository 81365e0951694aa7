/*
 * Describes one kind of light device a channel can use, built from the connected device's info.
 * When a channel takes a new Device, it copies DefaultDeviceCount as its count, and exports keep
 * only DeviceType to find the entry again.
 */
using BRIRILIO.Pages.ViewModel;

namespace BRIRILIO.Model
{
    public class RGBDeviceModel : BaseViewModel
    {
        public string Name { get; set; }
        public byte DeviceType { get; set; }
        public int DeviceLedCount { get; set; }
        public int DeviceWidth { get; set; }
        public bool IsStrimer { get; set; }
        public byte DefaultDeviceCount { get; set; }

        public RGBDeviceModel(string name, byte deviceType, int deviceLedCount, int deviceWidth, bool isStrimer, byte defaultDeviceCount)
        {
            Name = name;
            DeviceType = deviceType;
            DeviceLedCount = deviceLedCount;
            DeviceWidth = deviceWidth;
            IsStrimer = isStrimer;
            DefaultDeviceCount = defaultDeviceCount;
        }
    }
}
