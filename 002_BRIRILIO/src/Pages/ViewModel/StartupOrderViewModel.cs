/*
 * Order-page view model that shows StartupEffectViewModel's static channel list and provides the
 * device read that both pages use. ReadWithLoading reads the fast-setting data when that mode is
 * on, then reads one channel or all of them. It reports whether every attempted read succeeded.
 */
using BRIRILIO.Model;
using BRIRILIO.Services;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace BRIRILIO.Pages.ViewModel
{
    public class StartupOrderViewModel : Controls.IOnSelected
    {
        public static StartupOrderViewModel Current { get; private set; }

        public ObservableCollection<ChannelModel> Channels => StartupEffectViewModel.Channels;

        private ChannelModel channel;
        public ChannelModel Channel
        {
            get => channel;
            set
            {
                channel = value;
                // Choosing a channel here turns breathing on, while changing a channel's Device
                // turns it off.
                TaskService.SetBreathe(true);
            }
        }

        public StartupOrderViewModel()
        {
            Current = this;
        }

        public async Task<bool> ReadWithLoading(ChannelModel channel = null)
        {
            var device = MainWindowViewModel.Current.CurrentDevice;
            if (device == null)
                return false;
            bool res = true;
            await DispatcherService.ShowLoad(() =>
            {
                Task.Delay(500).Wait();
                // Runs inside ShowLoad, with 500 ms waits before and after the reads.
                if (StartupEffectViewModel.Current.FastSetting && !DeviceService.ReadFastSettingDeviceData(device))
                    res = false;
                if (channel != null)
                {
                    if (!DeviceService.ReadChannelData(device, channel))
                        res = false;
                }
                else
                {
                    foreach (var itme in Channels)
                    {
                        // Stops at the first failed channel, so later channels keep their previous
                        // values.
                        if (!DeviceService.ReadChannelData(device, itme))
                        {
                            res = false;
                            break;
                        }
                    }
                }
                Task.Delay(500).Wait();
            });
            return res;
        }

        public void OnSelected()
        {
            // Refreshes through the effect page, so its controls match the device.
            StartupEffectViewModel.Current.ReadChannelWithLoadingAsync(null);
        }
    }
}
