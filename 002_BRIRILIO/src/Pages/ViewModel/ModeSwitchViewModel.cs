/*
 * Reads and writes the fan mode settings of the current device. Modes, Fans and FanStatics are
 * static, so every instance shares them. Setting CurrentMode writes the mode and each fan's static
 * setting and value in one report, and then reads the state back. ReadWithLoading parses the reply
 * into five-byte records, one per fan. It sets CurrentMode through its backing field, so a read
 * does not start another write. OnSelected turns on fan handling in TaskService and reads the
 * current state.
 */
using BRIRILIO.Controls;
using BRIRILIO.HID;
using BRIRILIO.Language;
using BRIRILIO.Model;
using BRIRILIO.Services;
using HandyControl.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace BRIRILIO.Pages.ViewModel
{
    public class ModeSwitchViewModel : BaseViewModel, IOnSelected
    {
        public static ObservableCollection<ModeModel> Modes { get; } = new ObservableCollection<ModeModel>();

        public static ObservableCollection<FanModel> Fans { get; } = new ObservableCollection<FanModel>();

        /// <summary>
        /// The two static options carry Data 0 and 1; ReadWithLoading matches byte 1 of each fan
        /// record against Data.
        /// </summary>
        public static FanStaticModel[] FanStatics { get; } = new FanStaticModel[2]
        {
            new FanStaticModel(LanguageLoader.GetLang("ModelSwitchViewStatic1"), 0),
            new FanStaticModel(LanguageLoader.GetLang("ModelSwitchViewStatic2"), 1)
        };

        private ModeModel _CurrentMode;

        public static ModeSwitchViewModel Current { get; private set; }

        public ModeModel CurrentMode
        {
            get => _CurrentMode;
            // The setter raises no PropertyChanged itself; ReadWithLoading raises it after the
            // readback.
            set
            {
                _CurrentMode = value;
                // Every assignment, even of the same value, starts a write followed by a read.
                UpdateWithLoading();
            }
        }

        public ICommand OnSaveCommand => new RelayCommand(OnSave);

        public ICommand OnFlashCommand => new RelayCommand(OnFlash);

        public ModeSwitchViewModel()
        {
            Current = this;
        }

        void OnFlash()
        {
            var device = MainWindowViewModel.Current.CurrentDevice;
            if (device != null)
            {
                // Sends a fixed three-byte report to the current device and does nothing when no
                // device is current.
                device.Device.WriteData(new byte[] { 0x00, 0x45, 0x36 }, 500);
            }

        }
        void OnSave()
        {
            DeviceService.Save();
        }

        async Task WriteWithLoading()
        {
            var device = MainWindowViewModel.Current.CurrentDevice;
            if (device == null)
            {
                return;
            }

            await DispatcherService.ShowLoad(delegate
            {
                // The report starts with four fixed bytes, the mode type and a zero byte; each fan
                // then adds three bytes (zero, static data, value), so two fans give 6 + 2 × 3 =
                // 12 bytes.
                var list = new List<byte>
                {
                    0,
                    48,
                    51,
                    240,
                    CurrentMode.ModeType,
                    0
                };
                var flag = false;
                try
                {
                    foreach (var fan in Fans)
                    {
                        list.Add(0);
                        list.Add(fan.FanStatic.Data);
                        list.Add(fan.FanValue);
                    }

                    // Exceptions from the write are swallowed; the read that follows reports the
                    // device's actual state.
                    flag = device.Device.WriteThenRead(list.ToArray(), out var _, 500);
                }
                catch
                {
                }

                // Waits before the loading delegate returns, which delays the read that follows.
                System.Threading.Thread.Sleep(500);
            });
        }

        /// <summary>
        /// Byte 5 of the reply is the mode type and byte 6 the record count, with five-byte records
        /// starting at index 7; a count of 2 gives records at 7–11 and 12–16. On a failed exchange
        /// it returns false with datas null and modeType 0.
        /// </summary>
        public bool GetFansData(BRIRILIODevice device,out byte[][] datas, out byte modeType)
        {
            byte[] receive;
            var writeBytes = new byte[] { 0, 48, 51, 238 };
            datas = null;
            modeType = 0;
            if (device.Device.WriteThenRead(writeBytes, out receive, 500))
            {
                modeType = receive[5];
                datas =
                    Enumerable.Range(0, receive[6]).Select(i =>
                    {
                        var index = 7 + i * 5;
                        var value1 = receive[index];
                        var value2 = receive[index + 1];
                        var value3 = receive[index + 2];
                        var value4 = receive[index + 3];
                        var value5 = receive[index + 4];
                        return new byte[]
                        {
                                value1,
                                value2,
                                value3,
                                value4,
                                value5
                        };
                    }).ToArray();
                return true;
            }
            return false;
        }

        void ReadWithLoading()
        {
            var device = MainWindowViewModel.Current.CurrentDevice;
            if (device == null)
            {
                return;
            }

            DispatcherService.ShowLoad(delegate
            {
                var flag = GetFansData(device,out byte[][] datas, out byte modeType);
                if (flag)
                {
                    // A mode type that matches no entry in Modes leaves CurrentMode null.
                    _CurrentMode = Modes.FirstOrDefault((ModeModel x) => x.ModeType == modeType);
                    OnPropertyChanged("CurrentMode");
                    // Records beyond the number of fans are ignored, and fans without a record
                    // keep their values.
                    for (int i = 0; i < datas.Length; i++)
                    {
                        if (Fans.Count > i)
                        {
                            FanModel fanModel = Fans[i];
                            // Record byte 1 selects the static option (null if none matches) and
                            // byte 2 is the fan value.
                            fanModel.FanStaticWithoutUpdate = FanStatics.FirstOrDefault((FanStaticModel x) => x.Data == datas[i][1]);
                            fanModel.FanValueWithoutUpdate = datas[i][2];
                        }
                    }
                }
                System.Threading.Thread.Sleep(1000);
                if (!flag)
                {
                    // On failure, devices with product ID 0x6077 show no error, and CurrentMode
                    // becomes the mode with type 0, since modeType stays 0 after a failed read.
                    if (device.Info.DeviceProductId == 0x6077)
                    {
                        _CurrentMode = Modes.FirstOrDefault((ModeModel x) => x.ModeType == modeType);
                        OnPropertyChanged("CurrentMode");
                    }
                    else
                    {
                        Growl.Error(LanguageLoader.GetLang("ModeSwitchViewViewModelMsg2"), "Main");
                    }
                }
            });
        }

        public void UpdateWithLoading()
        {
            // ContinueWith without options runs the read after the write task ends, whatever its
            // outcome.
            WriteWithLoading().ContinueWith(delegate
            {
                ReadWithLoading();
            });
        }

        public void OnSelected()
        {
            // TaskService.SetFan(true) is called before the state is read each time this page is
            // selected.
            TaskService.SetFan(true);
            ReadWithLoading();
        }
    }
}
