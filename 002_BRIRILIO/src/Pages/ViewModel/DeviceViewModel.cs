/*
 * Finds the program's HID devices, lets the user pick one, checks online for newer firmware and
 * runs an upgrade. OnRefresh disposes and clears the listed devices and starts Search on a worker
 * thread. Search probes each matching HID device, then on the dispatcher fills Devices and selects
 * a device, which triggers OnSelectedDeviceChanged and CheckDeviceVersion. CheckDeviceVersion uses
 * a DeviceUpdateHelper to decide AllowUpgrade, and OnUpgrade reuses that helper's download URL.
 * The isSearching and isUpdating flags keep refresh and upgrade from overlapping, and updateLock
 * guards replacing the helper while a version check is awaiting.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using BRIRILIO.Helper;
using BRIRILIO.HID;
using BRIRILIO.Language;
using BRIRILIO.Services;
using HandyControl.Controls;
using UsbHid.USB.Classes;

namespace BRIRILIO.Pages.ViewModel
{
    public class DeviceViewModel : BaseViewModel
    {
        /// <summary>
        /// Set to true only by CheckDeviceVersion when a newer version is found; it is reset on
        /// each refresh and each version check.
        /// </summary>
        private bool allowUpgrade;

        /// <summary>
        /// Holds devices whose HID handles are open; OnRefresh disposes each handle before clearing
        /// the list.
        /// </summary>
        private ObservableCollection<BRIRILIODevice> _Devices =
            new ObservableCollection<BRIRILIODevice>();

        private bool showUpgradeLog;

        private BRIRILIODevice selectedDevice;

        private string deviceName;

        private string deviceVersion;

        private string deviceNewVersion;

        private string upgradeLog;

        private bool isSearching;

        private bool isUpdating;

        /// <summary>
        /// Guards updateHelper between OnSelectedDeviceChanged disposing it and the
        /// CheckDeviceVersion continuation that runs after its await.
        /// </summary>
        private readonly object updateLock = new object();

        /// <summary>
        /// Created for each selection by CheckDeviceVersion and set to null on every selection
        /// change; OnUpgrade reads its device name and download URL.
        /// </summary>
        private DeviceUpdateHelper updateHelper;

        public DeviceViewModel()
        {
            // Exposes the most recently constructed instance through Current.
            Current = this;

            // A device search starts as soon as the view model is constructed.
            OnRefresh();
        }

        public static DeviceViewModel Current { get; private set; }

        public bool AllowUpgrade
        {
            get => allowUpgrade;
            set
            {
                allowUpgrade = value;
                OnPropertyChanged("AllowUpgrade");
            }
        }

        public bool ShowUpgradeLog
        {
            get => showUpgradeLog;
            set
            {
                showUpgradeLog = value;
                OnPropertyChanged("ShowUpgradeLog");
            }
        }

        public BRIRILIODevice SelectedDevice
        {
            get => selectedDevice;
            set
            {
                selectedDevice = value;
                // Runs before the change notification, so
                // MainWindowViewModel.Current.CurrentDevice is already updated when bindings
                // react.
                OnSelectedDeviceChanged();
                OnPropertyChanged("SelectedDevice");
            }
        }

        public string DeviceName
        {
            get => deviceName;
            set
            {
                deviceName = value;
                OnPropertyChanged("DeviceName");
            }
        }

        public string DeviceVersion
        {
            get => deviceVersion;
            set
            {
                deviceVersion = value;
                OnPropertyChanged("DeviceVersion");
            }
        }

        public string DeviceNewVersion
        {
            get => deviceNewVersion;
            set
            {
                deviceNewVersion = value;
                OnPropertyChanged("DeviceNewVersion");
            }
        }

        public string UpgradeLog
        {
            get => upgradeLog;
            set
            {
                upgradeLog = value;
                OnPropertyChanged("UpgradeLog");
            }
        }

        public bool IsSearching
        {
            get => isSearching;
            set
            {
                isSearching = value;
                OnPropertyChanged("IsSearching");
            }
        }

        public ObservableCollection<BRIRILIODevice> Devices
        {
            get => _Devices;
            // Replacing the collection raises no change notification.
            set => _Devices = value;
        }

        /// <summary>
        /// Each read of this property builds a new RelayCommand.
        /// </summary>
        public ICommand UpgradeCommand => new RelayCommand(OnUpgrade);

        public ICommand RefreshCommand => new RelayCommand(OnRefresh);

        public void OnUpgrade()
        {
            // No upgrade while a search is running, because the device list is being disposed and
            // rebuilt.
            if (isSearching)
            {
                return;
            }

            var device = MainWindowViewModel.Current.CurrentDevice;
            // The last version check must have been for a device with the same name as the current
            // device.
            if (device == null || device.Info.DeviceName != updateHelper.Info.DeviceName)
            {
                return;
            }

            // Set before the upgrade starts, so any OnRefresh call made during the upgrade returns
            // early.
            isUpdating = true;

            var service = new UpgradeService();
            service.Show();

            // The upgrade runs on the thread pool; closing the dialog, clearing isUpdating and
            // refreshing happen on the dispatcher after Upgrade returns.
            Task.Run(() =>
            {
                service.Upgrade(device, updateHelper.fullDownloadUrl);

                DispatcherService.Invoke(() =>
                {
                    service.Close();

                    isUpdating = false;
                    // The refresh reopens the devices and re-reads their versions after the
                    // upgrade.
                    OnRefresh();
                });
            });
        }

        public void OnRefresh()
        {
            // Ignored while a search or upgrade is in progress; Search clears IsSearching only
            // after its one-second pause.
            if (isSearching || isUpdating)
            {
                return;
            }

            IsSearching = true;

            AllowUpgrade = false;
            ShowUpgradeLog = false;
            foreach (var device in Devices)
            {
                // Each open HID handle is released before the list is emptied; Search opens the
                // devices again.
                device.Device.Dispose();
            }

            Devices.Clear();

            Task.Run(Search);
        }

        /// <summary>
        /// Callers do not await this async void method; the code after await Connect runs on the
        /// captured context.
        /// </summary>
        private async void CheckDeviceVersion()
        {
            AllowUpgrade = false;
            ShowUpgradeLog = false;
            var device = MainWindowViewModel.Current.CurrentDevice;
            if (device != null)
            {
                DeviceName = LanguageLoader.GetLang("DeviceViewViewModelDeviceName") + device.Info.DeviceName;
                DeviceVersion =
                    LanguageLoader.GetLang("DeviceViewViewModelDeviceVersion") + device.Version?.ToString();
                updateHelper = new DeviceUpdateHelper(device.Info);
                var re = await updateHelper.Connect();
                // If OnSelectedDeviceChanged set updateHelper to null while Connect was pending,
                // this call returns without updating the display.
                lock (updateLock)
                {
                    if (updateHelper == null)
                    {
                        return;
                    }

                    if (re)
                    {
                        // VersionCheck is given the device's current version; only a true result
                        // offers the helper's version and enables upgrading.
                        if (updateHelper.VersionCheck(device.Version))
                        {
                            DeviceNewVersion = LanguageLoader.GetLang("DeviceViewViewModelAvailableVersion") +
                                               updateHelper.Version?.ToString();
                            AllowUpgrade = true;
                        }
                        else
                        {
                            DeviceNewVersion = LanguageLoader.GetLang("DeviceViewViewModelNoVersion");
                        }
                    }
                    else
                    {
                        // A failed Connect shows the Internet message instead of any version text.
                        DeviceNewVersion = LanguageLoader.GetLang("DeviceViewViewModelInternet");
                    }


                    UpgradeLog = updateHelper.Log;
                    // The log panel is shown only when the helper supplies a non-null log.
                    if (UpgradeLog != null)
                    {
                        ShowUpgradeLog = true;
                    }
                }
            }
            else
            {
                // With no current device the texts are cleared; AllowUpgrade and ShowUpgradeLog
                // were already reset above.
                DeviceName = null;
                DeviceVersion = null;
                DeviceNewVersion = null;
                UpgradeLog = null;
            }
        }

        public void OnSelectedDeviceChanged()
        {
            // The old helper is disposed and set to null under the lock, so a CheckDeviceVersion
            // still waiting on Connect sees null and stops.
            lock (updateLock)
            {
                updateHelper?.Dispose();
                updateHelper = null;
            }

            // Publishes the selection as the program-wide current device before its version is
            // checked.
            MainWindowViewModel.Current.CurrentDevice = SelectedDevice;
            CheckDeviceVersion();
        }

        /// <summary>
        /// Runs on a worker thread, collects the devices into a local list and touches Devices only
        /// inside the dispatcher call.
        /// </summary>
        private void Search()
        {
            var searches = new System.Collections.Generic.List<BRIRILIODevice>();
            // Reused as the ref target for each TryOpen call.
            UsbHid.HidDevice hidDevice = default;
            if (UsbHid.USB.DeviceDiscovery.FindHidDevices(out var devices))
            {
                foreach (var device in devices)
                {
                    // Only HID devices whose vendor and product IDs both match an entry in
                    // DeviceInfo.Devices are opened.
                    var info = DeviceInfo.Devices.FirstOrDefault(x =>
                        device.productId == x.DeviceProductId && device.vendorId == x.DeviceVendorId);

                    if (info != null && device.TryOpen(ref hidDevice))
                    {
                        // Writes a two-byte request and reads the reply; reply bytes 2 to 5 form
                        // the version.
                        if (hidDevice.WriteThenRead(new byte[] {0x00, 0x02}, out var receive, 500))
                        {
                            var version = new Version(receive[2], receive[3], receive[4], receive[5]);
                            // Only devices that report major version 0 and minor version 9 are
                            // added to the list.
                            if (version.Major == 0 && version.Minor == 9)
                            {
                                var bririlio = new BRIRILIODevice(info, device.serialNumber, version, hidDevice);
                                searches.Add(bririlio);
                            }
                        }
                    }
                }
            }
            else
            {
                // On discovery failure the error is shown and the empty list is still passed to
                // the dispatcher below.
                Growl.Error(LanguageLoader.GetLang("DeviceViewViewModelUSBFail"), "Main");
            }

            DispatcherService.Invoke(() =>
            {
                // Devices are sorted by name before they are added, on the UI thread.
                searches.Sort((x, y) => string.Compare(x.Info.DeviceName, y.Info.DeviceName));
                searches.ForEach(item => Devices.Add(item));

                if (MainWindowViewModel.Current.CurrentDevice != null)
                {
                    // The index into searches matches Devices, because OnRefresh cleared Devices
                    // and the sorted list was just added in the same order.
                    var index = searches.FindIndex(item =>
                        item.SerialNumber == MainWindowViewModel.Current.CurrentDevice.SerialNumber);
                    if (index != -1)
                    {
                        SelectedDevice = Devices[index];
                    }
                }
                else if (Devices.Count > 0)
                {
                    SelectedDevice = Devices.First();
                }
            });

            // The pause keeps refresh and upgrade blocked for one more second after the list is
            // filled; IsSearching is then cleared from the worker thread.
            Thread.Sleep(1000);
            IsSearching = false;
        }
    }
}
