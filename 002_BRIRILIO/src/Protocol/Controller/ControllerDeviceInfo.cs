/*
 * Describes one controller model by its vendor and product ID, its effect types, channels, RGB
 * devices, modes and image path, and opens matching HID devices. TryOpen opens a stream and runs a
 * query handshake on it. On success it hands the stream, the reported version and the fan count to
 * a new ControllerBRIRILIODevice; otherwise it disposes the stream.
 */
using System;
using BRIRILIO.Model.Controller.ViewObject;
using HidSharp;

namespace BRIRILIO.Protocol.Controller
{
    public class ControllerDeviceInfo
    {
        private readonly string deviceName;
        private readonly int deviceVendorId;
        private readonly int deviceProductId;
        private readonly EffectTypeModel[] effectTypes;
        private readonly ChannelModel[] channels;
        private readonly RGBDeviceModel[] rgbDevices;
        private readonly ModeModel[] modes;
        private readonly string imagePath;

        public ControllerDeviceInfo(string deviceName, int deviceVendorId, int deviceProductId, EffectTypeModel[] effectTypes, ChannelModel[] channels, RGBDeviceModel[] rgbDevices, ModeModel[] modes, string imagePath)
        {
            this.deviceName = deviceName;
            this.deviceVendorId = deviceVendorId;
            this.deviceProductId = deviceProductId;
            this.effectTypes = effectTypes;
            this.channels = channels;
            this.rgbDevices = rgbDevices;
            this.modes = modes;
            this.imagePath = imagePath;
        }

        public string DeviceName => deviceName;

        public string ImagePath => imagePath;
        public int DeviceVendorId => deviceVendorId;

        public int DeviceProductId => deviceProductId;

        public EffectTypeModel[] EffectTypes => effectTypes;

        public ChannelModel[] Channels => channels;

        public RGBDeviceModel[] RGBDevices => rgbDevices;

        public ModeModel[] Modes => modes;

        public bool TryOpen(HidDevice hidDevice, out ControllerBRIRILIODevice bririlioDevice)
        {
            bririlioDevice = null;
            if (hidDevice.TryOpen(out var hidStream) && InitDevice(hidStream, out var version, out var fanCount))
            {
                bririlioDevice = new ControllerBRIRILIODevice(this, version, hidStream, fanCount, hidDevice.GetFriendlyName());
                return true;
            }

            // The stream is null when the HID open failed and is disposed here when the handshake
            // failed; on success it belongs to the new device.
            hidStream?.Dispose();
            return false;
        }

        private static bool InitDevice(HidStream hidStream, out Version version, out int fanCount)
        {
            version = null;
            fanCount = 0;
            // A short reply or a stream error raises an exception, which ends as a false result.
            try
            { 
                byte[] query = { 0, /*HaveSEQ:*/ 2, 0 };
                hidStream.Write(query);
                byte[] result = hidStream.Read();

                // HaveSEQ
                if (result[2] == 0 && result[3] == 9)
                {
                    // Only a reply with 0 and 9 in bytes 2 and 3 gets here, so the version is
                    // always 0.9.x.y; byte 7 gives the fan count.
                    version = new Version(result[2], result[3], result[4], result[5]);
                    fanCount = result[7];
                    return true;
                }
            }
            catch
            {
                // ignore
            }
            return false;
        }
    }
}
