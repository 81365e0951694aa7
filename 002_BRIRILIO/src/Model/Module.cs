/*
 * Holds the per-channel lighting state and its export format. Setting Order, Device, LedCount or
 * DeviceCount on a ChannelModel writes that channel and then rereads every channel. The
 * WithoutUpdate setters only store and notify, for values loaded from the device or a file.
 * ExportRoot, ExportChannel and EffectSettingModel form the JSON shape used by export and import.
 */
using BRIRILIO.Pages.ViewModel;
using System.Windows.Media;

namespace BRIRILIO.Model
{
    public class ChannelModel : BaseViewModel
    {
        public byte Index { get; }
        public byte Order { get => order; set { order = value; WriteAndRead(); } }
        public string Name { get; }
        public bool OrderEditable { get; }
        public byte[] ChannelOrders { get; }
        public RGBDeviceModel Device
        {
            get => device;
            set
            {
                device = value;
                // Resets the count to the new device's default without a write of its own, so the
                // single WriteAndRead below covers both changes.
                DeviceCountWithoutUpdate = device.DefaultDeviceCount;
                Services.TaskService.SetBreathe(false);
                WriteAndRead();
            }
        }

        public uint LedCount { get => ledCount; set { ledCount = value; WriteAndRead(); } }
        public byte DeviceCount { get => deviceCount; set { deviceCount = value; WriteAndRead(); } }

        public EffectSettingModel Effect { get; set; } = new();

        public byte OrderWithoutUpdate
        {
            set
            {
                order = value;
                OnPropertyChanged(nameof(Order));
            }
        }

        public RGBDeviceModel DeviceWithoutUpdate
        {
            set
            {
                device = value;
                OnPropertyChanged(nameof(Device));
            }
        }

        public uint LedCountWithoutUpdate
        {
            set
            {
                ledCount = value;
                OnPropertyChanged(nameof(LedCount));
            }
        }

        public byte DeviceCountWithoutUpdate
        {
            set
            {
                deviceCount = value;
                OnPropertyChanged(nameof(DeviceCount));
            }
        }

        private byte order;
        private RGBDeviceModel device;
        private uint ledCount;
        private byte deviceCount;

        public ChannelModel(byte index, byte order, string name, byte[] channelOrders, bool orderEditable = true)
        {
            Index = index;
            Name = name;
            this.order = order;
            OrderEditable = orderEditable;
            ChannelOrders = channelOrders;
        }

        /// <summary>
        /// Because this is async void, setters return before the write finishes and callers never
        /// see its errors. The read after the write passes no channel, which rereads all of them.
        /// </summary>
        private async void WriteAndRead()
        {
            await StartupEffectViewModel.Current.WriteWithLoading(this);
            await StartupOrderViewModel.Current.ReadWithLoading();
        }
    }

    /// <summary>
    /// These are public fields rather than properties; Newtonsoft.Json serializes public fields, so
    /// every one of them appears in exported files.
    /// </summary>
    public class EffectSettingModel
    {
        public bool RandomColor;
        public bool LinkRGB;
        public byte EffectSpeed;
        public Color Color1;
        public Color Color2;
        public Color Color3;
        public byte EffectWidth;
        public byte Brightness;
        public bool Direction;
        public bool FanAxis;
        public bool StrimerMAX;
        public byte EffectByte;
    }

    public class ExportChannel
    {
        public byte Index { get; set; }
        public byte Order { get; set; }
        public byte DeviceCount { get; set; }
        public uint LedCount { get; set; }
        /// <summary>
        /// Only the device type is stored; import finds the matching RGBDevices entry by it.
        /// </summary>
        public byte DeviceType { get; set; }
        public EffectSettingModel Effect { get; set; }
    }

    public class ExportRoot
    {
        public bool FastSetting { get; set; }
        /// <summary>
        /// Set only when FastSetting is on, while each channel's Effect is set only when it is off.
        /// </summary>
        public EffectSettingModel FastEffect { get; set; }
        public ExportChannel[] Channels { get; set; }
    }
}
