/*
 * Drives a device's paint canvas for one selected channel and a level bar overlay, forwarding each
 * setting change to the worker held by the injected service. Selecting a channel starts a paint
 * job and moves a PropertyChanged subscription onto that channel, so edits to its geometry
 * recompute its LED points. Enabling the level bar clears the bitmap and exits painting; disabling
 * it clears the bitmap and restarts painting. UpdateLevelBarRect then either starts a level bar
 * job or exits to main.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using BRIRILIO.Helper;
using BRIRILIO.Model.Controller.ViewObject;
using BRIRILIO.Protocol.Controller;
using HandyControl.Properties.Langs;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace BRIRILIO.Pages.Controller.ViewModel
{
    public partial class PaintViewModel : ObservableObject
    {
        private readonly ControllerDeviceIocService deviceIocService;

        public PaintViewModel(ControllerDeviceIocService deviceIocService)
        {
            this.deviceIocService = deviceIocService;
            this.showDeviceName = true;
            // First() throws when Channels is empty, so at least one channel is required.
            // Assigning the field directly does not run OnCurrentChannelChanged, so no paint job
            // or subscription exists until OnLoaded calls it.
            this.currentChannel = deviceIocService.Channels.First();
            this.levelBarVertical = true;
        }

        public ChannelModel[] Channels => deviceIocService.Channels;

        public Model.Controller.View.PaintBitmapModel PaintBitmap => deviceIocService.Worker.PaintBitmap;

        [ObservableProperty] private bool showDeviceName;

        [ObservableProperty]
        private ChannelModel currentChannel;

        partial void OnCurrentChannelChanged(ChannelModel value)
        {
            deviceIocService.Worker.DoPaintJob(value);
            SubscribeToChannelPropertyChanges(value);
        }

        private int cacheCanvasAngle = 0;

        /// <summary>
        /// The setter sends a tenth of the value to the device, so 90 sends 9. The write runs as
        /// async void, so the setter returns before it finishes. The cached value is reset to 0 at
        /// background priority and change is raised, so the bound control returns to zero after
        /// each rotation.
        /// </summary>
        public int CanvasAngle
        {
            get => cacheCanvasAngle;
            set
            {
                WriteAngleThenReadAllLoading((byte)(value / 10));
                cacheCanvasAngle = value;
                SyncHelper.BeginInvoke(() =>
                {
                    cacheCanvasAngle = 0;
                    OnPropertyChanged(nameof(CanvasAngle));
                }, DispatcherPriority.Background);
            }
        }


        [ObservableProperty]
        private bool levelBarEnabled;

        /// <summary>
        /// Both branches clear the bitmap first so the previous mode's drawing does not remain.
        /// </summary>
        partial void OnLevelBarEnabledChanged(bool value)
        {
            if (value)
            {
                deviceIocService.Worker.PaintBitmap.Clear();
                deviceIocService.Worker.ExitPaint();
            }
            else
            {
                deviceIocService.Worker.PaintBitmap.Clear();
                deviceIocService.Worker.DoPaintJob(CurrentChannel);
            }
            UpdateLevelBarRect();
        }

        [ObservableProperty]
        private bool levelBarVertical;

        partial void OnLevelBarVerticalChanged(bool value)
        {
            UpdateLevelBarRect();
        }

        [ObservableProperty]
        private byte levelBarPosition;

        partial void OnLevelBarPositionChanged(byte value)
        {
            UpdateLevelBarRect();
        }

        [ObservableProperty]
        private Rect levelBarRect;

        /// <summary>
        /// Runs on every toggle, orientation change, position change, completed drag and page load.
        /// With vertical on, position 100 gives the rect (100, 0, 50, 255); horizontal gives (0,
        /// 100, 255, 50). When disabled, the rect is emptied and the worker exits to main.
        /// </summary>
        private void UpdateLevelBarRect()
        {
            if (LevelBarEnabled)
            {
                byte x, y, width, height;
                if (LevelBarVertical)
                {
                    width = 50;
                    height = 255;
                    x = LevelBarPosition;
                    y = 0;
                }
                else
                {
                    width = 255;
                    height = 50;
                    x = 0;
                    y = LevelBarPosition;
                }
                LevelBarRect = new Rect(x, y, width, height);
                deviceIocService.Worker.DoLevelBarJob(x, y, width, height);
            }
            else
            {
                LevelBarRect = new Rect(0, 0, 0, 0);
                deviceIocService.Worker.ExitMain();
            }
        }

        [RelayCommand]
        private void OnDragComplete(Vector offset)
        {
            UpdateLevelBarRect();
            // A zero-length drag leaves the channel untouched and skips the commit.
            if (offset.Length > 0)
            {
                var x = CurrentChannel.DeviceX + offset.X;
                var y = CurrentChannel.DeviceY + offset.Y;
                // Clamped to 0..255: 250 plus an offset of 10 stores 255.
                // The WithoutUpdate setters let both coordinates change before a single
                // CommitEdit.
                CurrentChannel.DeviceXWithoutUpdate = (byte)Math.Clamp(x, 0, 255);
                // The cast after clamping drops any fraction, so 12.7 becomes 12.
                CurrentChannel.DeviceYWithoutUpdate = (byte)Math.Clamp(y, 0, 255);
                CurrentChannel.CommitEdit();
            }
        }

        [RelayCommand]
        private void OnDragBegun()
        {
            // Runs when a drag starts, before OnDragComplete writes the new position.
            deviceIocService.Worker.DoBreatheJobTimeout(CurrentChannel, 0);
        }

        /// <summary>
        /// As async void, its exceptions are not seen by the caller. The channel reread starts only
        /// after the write completes.
        /// </summary>
        private async void WriteAngleThenReadAllLoading(byte angle)
        {
            await WriteAngleLoading(angle);
            await deviceIocService.StartupEffectViewModel.ReadChannelDataLoadingAsync(null);
        }

        private async Task WriteAngleLoading(byte angle)
        {
            await DialogHelper.Loading(() =>
            {
                bool success = deviceIocService.WriteDeviceAngle(angle, CurrentChannel);
                // Pauses 200 ms after the write, success or not, before the failure check. A
                // failure is reported as a notification rather than thrown.
                Thread.Sleep(200);
                if (!success)
                {
                    GrowlHelper.Error(LangProvider.Instance.StartupEffectViewModelWriteFailed);
                }
            });
        }

        [RelayCommand]
        private async Task OnLoaded()
        {
            // Every channel's LED points are rebuilt before the current mode is restored.
            RefreshAllChannelsLedPoints();
            if (LevelBarEnabled)
            {
                deviceIocService.Worker.PaintBitmap.Clear();
                UpdateLevelBarRect();
            }
            else
            {
                // Called directly because the constructor set the field without triggering this
                // handler. This starts the paint job and the subscription.
                OnCurrentChannelChanged(CurrentChannel);
            }
            await deviceIocService.StartupEffectViewModel.ReadAllDataLoadingAsync(null);
        }

        private ChannelModel _subscribedChannel;

        private void SubscribeToChannelPropertyChanges(ChannelModel channel)
        {
            // The previous channel is unsubscribed first so only one channel is watched. Passing
            // the same channel again removes and re-adds the handler, leaving no duplicate.
            if (_subscribedChannel != null)
                _subscribedChannel.PropertyChanged -= OnChannelPropertyChanged;
            _subscribedChannel = channel;
            if (channel != null)
                channel.PropertyChanged += OnChannelPropertyChanged;
        }

        private void OnChannelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only properties that change LED geometry trigger a refresh; other property changes
            // are ignored.
            if (e.PropertyName == nameof(ChannelModel.DeviceAngle)
                || e.PropertyName == nameof(ChannelModel.DeviceMultiple)
                || e.PropertyName == nameof(ChannelModel.DeviceWidth)
                || e.PropertyName == nameof(ChannelModel.DeviceHeight)
                || e.PropertyName == nameof(ChannelModel.MirrorY)
                || e.PropertyName == nameof(ChannelModel.DeviceCount))
            {
                if (sender is ChannelModel channel)
                    LedTransformHelper.RefreshLedPoints(channel);
            }
        }

        private void RefreshAllChannelsLedPoints()
        {
            foreach (var channel in deviceIocService.Channels)
            {
                LedTransformHelper.RefreshLedPoints(channel);
            }
        }
    }
}
