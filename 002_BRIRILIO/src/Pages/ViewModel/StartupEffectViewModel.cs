/*
 * View model for the startup-effect page. The static Channels and RGBDevices lists, which
 * StartupOrderViewModel shares, are rebuilt whenever the main window reports a device change. Each
 * effect setter stores its field and then writes through WriteWithLoadingAsync. Reads from the
 * device end in UpdateDisplayUI, which fills the backing fields directly and raises one change
 * notification for everything. Save, export to JSON and import from JSON go through
 * OnOperateCommand.
 */
using BRIRILIO.Controls;
using BRIRILIO.HID;
using BRIRILIO.Language;
using BRIRILIO.Model;
using BRIRILIO.Services;
using HandyControl.Controls;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media;

namespace BRIRILIO.Pages.ViewModel
{
    public class StartupEffectViewModel : BaseViewModel, IOnSelected
    {
        /// <summary>
        /// Set by the constructor. ChannelModel and StartupOrderViewModel reach this page through
        /// it, so the last instance built receives their calls.
        /// </summary>
        public static StartupEffectViewModel Current { get; private set; }

        /// <summary>
        /// Static so that StartupOrderViewModel can expose the same list; it is rebuilt on each
        /// device change.
        /// </summary>
        public static ObservableCollection<ChannelModel> Channels { get; set; } = new();
        public static ObservableCollection<RGBDeviceModel> RGBDevices { get; set; } = new();

        /// <summary>
        /// Effect shared by all channels while FastSetting is on. Import replaces it, and
        /// UpdateDisplayUI reads from it in that mode.
        /// </summary>
        public EffectSettingModel FastSettingEffect { get; set; } = new();

        private bool fastSetting;
        public bool FastSetting
        {
            get => fastSetting;
            set
            {
                fastSetting = value;
                // Neither the read below nor the write after it is awaited, so the write starts
                // without waiting for the read to finish.
                if (value)
                    ReadFastSettingWithLoading();
                else if (channel != null)
                    ReadChannelWithLoadingAsync(channel);
                WriteWithLoadingAsync();
            }
        }

        private bool randomColor;
        public bool RandomColor
        {
            get => randomColor;
            set
            {
                randomColor = value;
                // Each effect setter writes before it notifies, and the write is fire-and-forget.
                // UpdateDisplayUI sets these backing fields directly so that values just read back
                // are not written again.
                WriteWithLoadingAsync();
                OnPropertyChanged(nameof(RandomColor));
            }
        }

        private bool linkRGB;
        public bool LinkRGB
        {
            get => linkRGB;
            set
            {
                linkRGB = value;
                WriteWithLoadingAsync();
                OnPropertyChanged(nameof(LinkRGB));
            }
        }

        private byte effectSpeed;
        public byte EffectSpeed
        {
            get => effectSpeed;
            set
            {
                effectSpeed = value;
                WriteWithLoadingAsync();
                OnPropertyChanged(nameof(EffectSpeed));
            }
        }

        private Color color1;
        public Color Color1
        {
            get => color1;
            set
            {
                color1 = value;
                WriteWithLoadingAsync();
                OnPropertyChanged(nameof(Color1));
            }
        }

        private Color color2;
        public Color Color2
        {
            get => color2;
            set
            {
                color2 = value;
                WriteWithLoadingAsync();
                OnPropertyChanged(nameof(Color2));
            }
        }

        private Color color3;
        public Color Color3
        {
            get => color3;
            set
            {
                color3 = value;
                WriteWithLoadingAsync();
                OnPropertyChanged(nameof(Color3));
            }
        }

        private ChannelModel channel;
        public ChannelModel Channel
        {
            get => channel;
            set
            {
                channel = value;
                // Selecting a channel only reads it and refreshes the controls. Nothing is
                // written, and clearing the selection does nothing.
                if (channel != null)
                    ReadChannelWithLoadingAsync(channel);
            }
        }

        /// <summary>
        /// Starting values shown until the first successful read replaces them.
        /// </summary>
        private byte effectWidth = 5;
        public byte EffectWidth
        {
            get => effectWidth;
            set
            {
                effectWidth = value;
                WriteWithLoadingAsync();
                OnPropertyChanged(nameof(EffectWidth));
            }
        }

        private byte brightness = 100;
        public byte Brightness
        {
            get => brightness;
            set
            {
                brightness = value;
                WriteWithLoadingAsync();
                OnPropertyChanged(nameof(Brightness));
            }
        }

        private bool direction;
        public bool Direction
        {
            get => direction;
            set
            {
                direction = value;
                WriteWithLoadingAsync();
                OnPropertyChanged(nameof(Direction));
            }
        }

        private bool fanAxis;
        public bool FanAxis
        {
            get => fanAxis;
            set
            {
                fanAxis = value;
                WriteWithLoadingAsync();
                OnPropertyChanged(nameof(FanAxis));
            }
        }

        private bool strimerMAX;
        public bool StrimerMAX
        {
            get => strimerMAX;
            set
            {
                strimerMAX = value;
                WriteWithLoadingAsync();
                OnPropertyChanged(nameof(StrimerMAX));
            }
        }

        public StartupEffectViewModel()
        {
            Current = this;
            // Both static events are subscribed once per instance, and any effect-button change
            // writes the current settings.
            MainWindowViewModel.OnDeviceChanged += MainWindowViewModel_OnDeviceChanged;
            EffectButton.OnEffectChanged += WriteWithLoadingAsync;
        }

        private void MainWindowViewModel_OnDeviceChanged(BRIRILIODevice device)
        {
            // All four collections are cleared even when the device goes away, so a disconnect
            // leaves the pages empty.
            Channels.Clear();
            RGBDevices.Clear();
            ModeSwitchViewModel.Modes.Clear();
            ModeSwitchViewModel.Fans.Clear();

            if (device == null)
                return;

            GenerateChannels(device);
        }

        private void GenerateChannels(BRIRILIODevice device)
        {
            // Copies each info entry into a new model, so the page holds its own objects.
            foreach (var model in device.Info.RGBDevices)
                RGBDevices.Add(new(model.Name, model.DeviceType, model.DeviceLedCount, model.DeviceWidth, model.IsStrimer, model.DefaultDeviceCount));
            foreach (var model in device.Info.Channels)
                Channels.Add(new(model.Index, model.Order, model.Name, model.ChannelOrders, model.OrderEditable));
            foreach (var model in device.Info.Modes)
                ModeSwitchViewModel.Modes.Add(new(model.Text, model.ModeType));
            foreach (var model in device.Info.Fans)
                ModeSwitchViewModel.Fans.Add(new(model.FanName));

            // Reads from the device right away only when the main window's selected index is 1 or
            // 2.
            if (MainWindowViewModel.Current.SelectedIndex == 1 || MainWindowViewModel.Current.SelectedIndex == 2)
                ReadChannelWithLoadingAsync(null);

            // Assigns the field rather than the property, which skips the per-channel read. The
            // device info must list at least one channel, or this throws.
            channel = Channels[0];
            OnPropertyChanged(nameof(Channel));
        }

        public ICommand OnOperateCommand => new RelayCommand<string>(OnOperate);

        private void OnOperate(string oprate)
        {
            // Command parameters other than Save, Export and Import are ignored.
            switch (oprate)
            {
                case "Save":
                    Save();
                    break;

                case "Export":
                    Export();
                    break;

                case "Import":
                    Import();
                    break;
            }
        }

        private void Save()
        {
            DeviceService.Save();
        }

        public async void ReadFastSettingWithLoading()
        {
            var device = MainWindowViewModel.Current.CurrentDevice;
            if (device == null)
                return;

            await DispatcherService.ShowLoad(() =>
            {
                // A failed read shows an error, but the method still waits and then refreshes the
                // controls from whatever values are held.
                if (!DeviceService.ReadFastSettingDeviceData(device))
                    Growl.Error(LanguageLoader.GetLang("StartupEffectViewViewModelReadFailed"), "Main");
                Task.Delay(500).Wait();
                DispatcherService.Invoke(() =>
                {
                    UpdateDisplayUI();
                });
            });
        }

        public async Task WriteWithLoading(ChannelModel channel)
        {
            var device = MainWindowViewModel.Current.CurrentDevice;
            if (device == null)
                return;

            await DispatcherService.ShowLoad(() =>
            {
                // The delay runs inside ShowLoad, so each write takes at least 500 ms.
                DeviceService.WriteDeviceData(device, channel, false);
                Task.Delay(500).Wait();
            });
        }

        public async void WriteWithLoadingAsync()
        {
            // Fire-and-forget wrapper with no parameters, which lets property setters and the
            // OnEffectChanged event call it. It writes with no channel.
            await WriteWithLoading(null);
        }

        public async void ReadChannelWithLoadingAsync(ChannelModel channel)
        {
            // A null channel reads every channel. The controls refresh only when every attempted
            // read succeeded.
            if (await StartupOrderViewModel.Current.ReadWithLoading(channel))
                UpdateDisplayUI();
        }

        private void UpdateDisplayUI()
        {
            if (channel != null)
            {
                // With FastSetting on, the effect choice, random color, link, speed and the three
                // colors come from FastSettingEffect. Width, brightness, direction, axis and the
                // last flag always come from the selected channel.
                if (FastSetting)
                {
                    EffectButton.SetSelectedEffect(FastSettingEffect.EffectByte);
                    randomColor = FastSettingEffect.RandomColor;
                    linkRGB = FastSettingEffect.LinkRGB;
                    effectSpeed = FastSettingEffect.EffectSpeed;
                    color1 = FastSettingEffect.Color1;
                    color2 = FastSettingEffect.Color2;
                    color3 = FastSettingEffect.Color3;
                }
                else
                {
                    EffectButton.SetSelectedEffect(channel.Effect.EffectByte);
                    randomColor = channel.Effect.RandomColor;
                    linkRGB = channel.Effect.LinkRGB;
                    effectSpeed = channel.Effect.EffectSpeed;
                    color1 = channel.Effect.Color1;
                    color2 = channel.Effect.Color2;
                    color3 = channel.Effect.Color3;
                }
                effectWidth = channel.Effect.EffectWidth;
                brightness = channel.Effect.Brightness;
                direction = channel.Effect.Direction;
                fanAxis = channel.Effect.FanAxis;
                strimerMAX = channel.Effect.StrimerMAX;
            }
            // A null property name tells bindings that every property changed, so one call
            // refreshes all controls, even when no channel is selected.
            OnPropertyChanged(null);
        }

        private async void Export()
        {
            var sfd = new SaveFileDialog
            {
                Filter = "配置文件|*.json"
            };
            if (sfd.ShowDialog().GetValueOrDefault())
            {
                // Rereads all channels first so the file holds the device's current values. If
                // that read fails, no file is written.
                if (await StartupOrderViewModel.Current.ReadWithLoading(null))
                {
                   var root = new ExportRoot
                    {
                        FastSetting = FastSetting
                    };
                    // A fast-setting export stores one shared effect and leaves each channel's
                    // Effect null; otherwise each channel carries its own.
                    if (FastSetting)
                        root.FastEffect = FastSettingEffect;
                    root.Channels = Channels.Select(x =>
                    {
                        var h = new ExportChannel
                        {
                            Index = x.Index,
                            Order = x.Order,
                            DeviceCount = x.DeviceCount,
                            LedCount = x.LedCount,
                            DeviceType = x.Device.DeviceType,
                        };
                        if (!FastSetting)
                            h.Effect = x.Effect;
                        return h;
                    }).ToArray();
                    var data = JsonConvert.SerializeObject(root, Formatting.Indented);
                    File.WriteAllText(sfd.FileName, data);
                }
                else
                    Growl.Error(LanguageLoader.GetLang("StartupEffectViewViewModelReadFailed"), "Main");
            }
        }

        private async void Import()
        {
            var ofd = new OpenFileDialog
            {
                Filter = "配置文件|*.json"
            };
            if (ofd.ShowDialog().GetValueOrDefault())
            {
                try
                {
                    var data = File.ReadAllText(ofd.FileName);
                    var root = JsonConvert.DeserializeObject<ExportRoot>(data);
                    var device = MainWindowViewModel.Current.CurrentDevice;
                    if (device == null)
                    {
                        Growl.Error(LanguageLoader.GetLang("StartupEffectViewViewModelNotSelectDevice"), "Main");
                        return;
                    }

                    await DispatcherService.ShowLoad(() =>
                    {
                        // The field is set directly, so no read or write starts from the
                        // FastSetting setter.
                        fastSetting = root.FastSetting;
                        // Channels are applied in ascending Order; for example, orders 2, 0, 1 are
                        // written as 0, 1, 2.
                        Array.Sort(root.Channels, (x, y) => x.Order.CompareTo(y.Order));
                        foreach (var export in root.Channels)
                        {
                            // Entries whose Index matches no current channel are skipped.
                            var target = Channels.Where(channel => channel.Index == export.Index).FirstOrDefault();
                            if (target != null)
                            {
                                // A file exported in fast-setting mode has no per-channel effect,
                                // so the channel keeps its current one.
                                if (export.Effect != null)
                                    target.Effect = export.Effect;
                                // The WithoutUpdate setters keep each assignment from starting its
                                // own write and reread. The single WriteDeviceData below sends
                                // them together.
                                target.OrderWithoutUpdate = export.Order;
                                target.DeviceCountWithoutUpdate = export.DeviceCount;
                                target.LedCountWithoutUpdate = export.LedCount;
                                // Throws when no listed device type matches the file's.
                                target.DeviceWithoutUpdate = RGBDevices.First(x => x.DeviceType == export.DeviceType);
                                DeviceService.WriteDeviceData(device, target, false);
                            }
                        }
                        if (fastSetting)
                        {
                            if (root.FastEffect != null)
                                FastSettingEffect = root.FastEffect;
                            // The shared effect is written once, with no channel, after all the
                            // channel writes.
                            DeviceService.WriteDeviceData(device, null, true);
                        }
                        // Waits one second before the controls are refreshed from the stored
                        // values.
                        Task.Delay(1000).Wait();
                        DispatcherService.Invoke(() =>
                        {
                            UpdateDisplayUI();
                        });
                    });
                }
                catch
                {
                    // File read, JSON parse and apply failures end here with a notification.
                    Growl.Error(LanguageLoader.GetLang("StartupEffectViewViewModelImportFailed"), "Main");
                }
            }
        }

        public void OnSelected()
        {
            // Rereads every channel each time this page is selected.
            ReadChannelWithLoadingAsync(null);
        }
    }
}
