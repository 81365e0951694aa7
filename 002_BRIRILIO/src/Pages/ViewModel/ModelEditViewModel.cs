/*
 * Uploads LED layout models from JSON files to the current device and reads back each RGB device's
 * LED count and width. Devices filters the shared StartupEffectViewModel.RGBDevices to types 12
 * through 15 and raises a change notification whenever that collection changes. DeviceEdit picks a
 * file, and WriteModel sends its LED coordinates in chunks of up to 26 points. Once that upload
 * finishes, ReadModelsWithLoading queries every listed device with ReadModel. OnSelected runs the
 * same read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using BRIRILIO.Controls;
using BRIRILIO.HID;
using BRIRILIO.Language;
using BRIRILIO.Model;
using BRIRILIO.Services;
using HandyControl.Controls;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;

namespace BRIRILIO.Pages.ViewModel
{
    public class ModelEditViewModel : BaseViewModel, IOnSelected
    {
        /// <summary>
        /// Recomputed on every get, so it reflects the shared collection at that moment.
        /// </summary>
        public RGBDeviceModel[] Devices =>
            StartupEffectViewModel.RGBDevices
                .Where(x => x.DeviceType >= 12 && x.DeviceType < 16)
                .ToArray();

        public ModelEditViewModel()
        {
            // Because Devices is computed, its change notification has to come from the source
            // collection.
            StartupEffectViewModel.RGBDevices.CollectionChanged += delegate { OnPropertyChanged("Devices"); };
        }

        public ICommand OnDeviceEditCommand => new RelayCommand<RGBDeviceModel>(DeviceEdit);

        private void DeviceEdit(RGBDeviceModel rgb)
        {
            var currentDevice = MainWindowViewModel.Current.CurrentDevice;
            if (currentDevice == null)
            {
                // Without a current device the user is warned and no file dialog opens.
                Growl.Warning(LanguageLoader.GetLang("ModelEditViewViewModelMsg1"), "Main");
                return;
            }

            var openFileDialog = new OpenFileDialog
            {
                Filter = "Model|*.json"
            };
            // Cancelling the dialog ends the edit without writing or reading.
            if (openFileDialog.ShowDialog() != true)
            {
                return;
            }

            // The read-back starts only after the write task completes, whether or not the write
            // succeeded.
            WriteModelsWithLoading(currentDevice, rgb, openFileDialog.FileName).ContinueWith(delegate
            {
                ReadModelsWithLoading();
            });
        }

        /// <summary>
        /// Reads LedCoordinates as [x, y] pairs plus Width, Height and LedCount; the tuple order is
        /// points, LedCount, Width, Height. A missing key or a wrong type throws, and WriteModel
        /// catches it.
        /// </summary>
        private (Point[] points, int DeviceLedCount, int DeviceWidth, int DeviceHeight) LoadPoints(string file)
        {
            var text = File.ReadAllText(file);
            var jObject = JObject.Parse(text);
            var list = new List<Point>();
            var array = (JArray) jObject["LedCoordinates"];
            foreach (var item in array)
            {
                var array2 = (JArray) item;
                var x = (int) array2[0];
                var y = (int) array2[1];
                list.Add(new Point(x, y));
            }

            var num = (int) jObject["Width"];
            var num2 = (int) jObject["Height"];
            var num3 = (int) jObject["LedCount"];
            return (list.ToArray(), num3, num, num2);
        }

        private bool WriteModel(BRIRILIODevice device, RGBDeviceModel rgb, string file)
        {
            try
            {
                var (array, num, num2, num3) = LoadPoints(file);
                // The chunk count comes from LedCount, not from the number of points: 60 LEDs give
                // ceil(60 / 26.0) = 3 chunks of 26, 26 and 8 points.
                var num4 = (int) Math.Ceiling(num / 26.0);
                // Each 16-bit value is split high byte first; for example, 300 gives 0x01 then
                // 0x2C.
                var b = (byte) (num >> 8);
                var b2 = (byte) (num & 0xFF);
                var b3 = (byte) (num2 >> 8);
                var b4 = (byte) (num2 & 0xFF);
                var b5 = (byte) (num3 >> 8);
                var b6 = (byte) (num3 & 0xFF);
                for (byte b7 = 0; b7 < num4; b7 = (byte) (b7 + 1))
                {
                    byte b8 = 0;
                    // Only the last chunk carries 1 in this flag byte; every chunk also carries
                    // its index.
                    if (b7 == num4 - 1)
                    {
                        b8 = 1;
                    }

                    // Each report has 13 header bytes followed by up to 52 coordinate bytes.
                    var list = new List<byte>
                    {
                        0,
                        48,
                        55,
                        rgb.DeviceType,
                        1,
                        b,
                        b2,
                        b3,
                        b4,
                        b5,
                        b6,
                        b7,
                        b8
                    };
                    var enumerable = array.Skip(b7 * 26).Take(26);
                    foreach (var point in enumerable)
                    {
                        // Each coordinate is sent as a single byte, so only its low 8 bits are
                        // kept.
                        list.Add((byte) point.X);
                        list.Add((byte) point.Y);
                    }

                    // The first failed write stops the upload and returns false; earlier chunks
                    // have already been sent.
                    var flag = device.Device.WriteData(list.ToArray(), 500);
                    if (!flag)
                    {
                        return false;
                    }
                }

                return true;
            }
            catch
            {
                // Any exception, including one from reading or parsing the file, returns false.
                return false;
            }
        }

        private bool ReadModel(BRIRILIODevice device, RGBDeviceModel rgb)
        {
            // The query byte is DeviceType + 24, so type 12 sends 36; a valid reply must echo it
            // at index 5.
            var b = (byte) (rgb.DeviceType + 24);
            var writeBuffer = new byte[] {0, 48, 53, 49, b};
            var flag = false;
            byte[] receive = null;
            // Allows up to two attempts; a second attempt is made only when the first exchange
            // fails or its reply is rejected.
            var num = 2;
            while (num-- > 0)
            {
                if (device.Device.WriteThenRead(writeBuffer, out receive, 500))
                {
                    // A reply is accepted when bytes 2 and 3 are 48 and 49, byte 5 echoes the
                    // query, and byte 6 is not 255.
                    flag = receive[2] == 48 && receive[3] == 49 && receive[5] == b && receive[6] != byte.MaxValue;
                    if (flag)
                    {
                        break;
                    }
                }
            }

            if (flag)
            {
                var b2 = receive[8];
                var b3 = receive[9];
                // LED count and width are read high byte first from bytes 8–9 and 10–11; for
                // example, 0x01, 0x2C gives 300.
                var deviceLedCount = (b2 << 8) | b3;
                var b4 = receive[10];
                var b5 = receive[11];
                var deviceWidth = (b4 << 8) | b5;
                rgb.DeviceLedCount = deviceLedCount;
                rgb.DeviceWidth = deviceWidth;
                rgb.OnPropertyChanged();
                return true;
            }

            return false;
        }

        private async Task WriteModelsWithLoading(BRIRILIODevice device, RGBDeviceModel rgb, string fileName)
        {
            await DispatcherService.ShowLoad(delegate
            {
                var flag = WriteModel(device, rgb, fileName);


                // The result message appears after a 1.5-second pause.
                System.Threading.Thread.Sleep(1500);
                if (flag)
                {
                    Growl.Success(LanguageLoader.GetLang("ModelEditViewViewModelMsg2"), "Main");
                }
                else
                {
                    Growl.Error(LanguageLoader.GetLang("ModelEditViewViewModelMsg3"), "Main");
                }
            });
        }

        private void ReadModelsWithLoading()
        {
            var device = MainWindowViewModel.Current.CurrentDevice;
            if (device == null)
            {
                return;
            }

            // The returned task is discarded, so callers do not wait for the read.
            var _ = DispatcherService.ShowLoad(delegate
            {
                var flag = true;
                foreach (var device2 in Devices)
                {
                    // Stops at the first device that fails; devices read before it keep their
                    // updated values.
                    if (!ReadModel(device, device2))
                    {
                        flag = false;
                        break;
                    }
                }

                System.Threading.Thread.Sleep(500);
                if (!flag)
                {
                    Growl.Error(LanguageLoader.GetLang("ModelEditViewViewModelMsg4"), "Main");
                }
            });
        }

        public void OnSelected()
        {
            // Selecting this page reads the models of all listed devices.
            ReadModelsWithLoading();
        }
    }
}
