/*
 * Backs an editor where the user lays out a device's LEDs as numbered points on a grid of at most
 * 256 by 256 cells, then saves the layout as JSON and writes it to the device. The points live in
 * LedPoints, and every change to that collection renumbers them 1..Count in collection order,
 * which keeps _nextIndex and LedCount in step. A layout comes from a DEV_LED_MAP template matched
 * by device type or from a JSON file the user picks. Either way the grid size, the metadata, the
 * image (from a resource, a URL or base64) and the points are replaced. While the editor is open,
 * the selected channel breathes through the service's Worker, and the selected point's index is
 * sent to it on every selection change. OnSave writes the JSON to two folders, sends the points
 * through WriteModelData, closes the dialog and then awaits OnSaveCompleted.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using BRIRILIO.Controls.Dialogs;
using BRIRILIO.Helper;
using BRIRILIO.Model.Controller.ViewObject;
using BRIRILIO.Protocol.Controller;
using HandyControl.Properties.Langs;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BRIRILIO.Pages.Controller.ViewModel
{
    public partial class ModelEditorViewModel : ObservableObject
    {
        /// <summary>
        /// Source of the channel list, the device list, the Worker that drives the breathe and
        /// search-index calls, and WriteModelData.
        /// </summary>
        private readonly ControllerDeviceIocService _deviceIocService;
        /// <summary>
        /// Device the editor was opened for. Its Text is the default product name in the
        /// constructor and in OnReset, and its DeviceType is written into the saved JSON. It is
        /// also the target of WriteModelData. Picking another device in OnSelectDevice sets
        /// SelectedDevice and leaves this field unchanged.
        /// </summary>
        private readonly RGBDeviceModel _rgbDevice;

        /// <summary>
        /// Dialog shown again after the device-selection dialog closes, whether the user picked a
        /// device or cancelled.
        /// </summary>
        public object ParentDialog { get; set; }
        /// <summary>
        /// Awaited at the end of a successful OnSave, after the breathe has stopped and the dialog
        /// has closed.
        /// </summary>
        public Func<Task> OnSaveCompleted { get; set; }

        private string _author = "";
        private string _modelType = "custom";

        private ChannelModel[] _channels;
        private ChannelModel _currentChannel;
        private RGBDeviceModel _selectedDevice;
        private string _productName;
        private string _brand;
        private int _gridColumns;
        private int _gridRows;
        private int _ledCount;
        private int _selectedLedIndex;
        private string _imageUrl;
        private ImageSource _deviceImage;
        private string _localImageBase64;
        /// <summary>
        /// Index handed to the next point AddLedAt creates; the loaders and UpdateLedCount keep it
        /// at LedPoints.Count + 1.
        /// </summary>
        private int _nextIndex;
        private LedPointModel _selectedLed;
        /// <summary>
        /// Blocks re-entry into OnSelectedLedIndexChanged while a reorder is running; the finally
        /// block clears it even on an early return.
        /// </summary>
        private bool _isUpdatingSelection;

        /// <summary>
        /// Starts with the CompGen brand, a 15 by 15 grid and the device's text as the product
        /// name. It selects the first channel, which makes the breathe run through the
        /// CurrentChannel setter.
        /// </summary>
        public ModelEditorViewModel(ControllerDeviceIocService deviceIocService, RGBDeviceModel rgbDevice)
        {
            _deviceIocService = deviceIocService;
            _rgbDevice = rgbDevice;
            _productName = rgbDevice.Text ?? "";
            _brand = "CompGen";
            _gridColumns = 15;
            _gridRows = 15;

            _channels = deviceIocService.Channels;
            // Assigned through the property so the setter starts the breathe; with no channels
            // this is null and no breathe request is made.
            CurrentChannel = _channels.FirstOrDefault();

            LedPoints = new ObservableCollection<LedPointModel>();
            // With this handler, the Index a caller gives a point is replaced by its position.
            // Adding to 3 points renumbers the new one to 4, and removing index 2 of 4 turns the
            // old 3 and 4 into 2 and 3.
            LedPoints.CollectionChanged += (s, e) => UpdateLedCount();
            StartBreathe();
        }

        #region 属性

        public ChannelModel[] Channels
        {
            get => _channels;
            set => SetProperty(ref _channels, value);
        }

        public ChannelModel CurrentChannel
        {
            get => _currentChannel;
            set
            {
                // SetProperty returns false for the same channel, so picking the current channel
                // again does not restart the breathe.
                if (SetProperty(ref _currentChannel, value) && _currentChannel != null)
                {
                    _deviceIocService.Worker.StartModelEditorBreathe(_currentChannel);
                    UpdateBreatheSearchIndex();
                }
            }
        }

        public RGBDeviceModel SelectedDevice
        {
            get => _selectedDevice;
            set => SetProperty(ref _selectedDevice, value);
        }

        /// <summary>
        /// The editor dialog is closed before the selection dialog is shown. Both the Selection and
        /// Cancel handlers reopen ParentDialog.
        /// </summary>
        [RelayCommand]
        private void OnSelectDevice()
        {
            var dlg = new DeviceSelectionDialog(_deviceIocService.RGBDevices);
            dlg.Selection += (s, e) =>
            {
                DialogHelper.CloseDialog();
                // Stops the current breathe; StartBreathe restarts it after the new template has
                // loaded.
                _deviceIocService.Worker.ExitMain();
                if (e.Info is RGBDeviceModel device)
                {
                    SelectedDevice = device;
                    // A width or height of 0 or less keeps the current grid; positive values still
                    // pass through the 1..256 clamp.
                    if (device.DeviceWidth > 0) GridColumns = device.DeviceWidth;
                    if (device.DeviceHeight > 0) GridRows = device.DeviceHeight;
                    // Points that the new grid no longer holds are dropped.
                    foreach (var point in LedPoints.Where(p => p.X >= GridColumns || p.Y >= GridRows).ToList())
                    {
                        // Clearing the selection first resets the device search index to 0, so a
                        // removed point is never left as the selected one.
                        if (SelectedLed == point) SelectedLed = null;
                        LedPoints.Remove(point);
                    }

                    ProductName = device.Text ?? "";
                    // A matching template may replace the product name and the grid size that were
                    // just set.
                    LoadLedMapByDeviceType(device.DeviceType, device.ImagePath);
                    StartBreathe();
                }

                if (ParentDialog != null)
                    DialogHelper.ShowDialog(ParentDialog);
            };
            dlg.Cancel += (s, e) =>
            {
                DialogHelper.CloseDialog();
                if (ParentDialog != null)
                    DialogHelper.ShowDialog(ParentDialog);
            };
            DialogHelper.CloseDialog();
            DialogHelper.ShowDialog(dlg);
        }

        /// <summary>
        /// 根据设备类型从 DEV_LED_MAP 目录加载对应的 JSON 模板。
        /// </summary>
        private void LoadLedMapByDeviceType(byte deviceType, string OnBoardImage)
        {
            try
            {
                // DEV_LED_MAP 在程序目录或编译输出目录
                string mapDir = System.IO.Path.Combine(AppContext.BaseDirectory, "DEV_LED_MAP");
                if (!System.IO.Directory.Exists(mapDir))
                {
                    // 尝试编译输出目录
                    mapDir = System.IO.Path.Combine(AppContext.BaseDirectory, "BRIRILIO", "Pages", "Controller", "DEV_LED_MAP");
                    if (!System.IO.Directory.Exists(mapDir)) return;
                }

                var files = System.IO.Directory.GetFiles(mapDir, "*.json");
                foreach (var file in files)
                {
                    try
                    {
                        string json = System.IO.File.ReadAllText(file);
                        var obj = JObject.Parse(json);
                        // Casting a missing key to int throws, so that file is skipped and the
                        // next one is tried.
                        int dt = (int)obj["DeviceType"];
                        if (dt != deviceType) continue;

                        // 读取元数据
                        ProductName = (string)obj["ProductName"] ?? ProductName;
                        Brand = (string)obj["Brand"] ?? Brand;
                        Author = (string)obj["Author"] ?? "BRIRILIO";
                        // A Width or Height of 0 or less leaves that grid dimension as it was.
                        int w = (int)obj["Width"];
                        int h = (int)obj["Height"];
                        if (w > 0) GridColumns = w;
                        if (h > 0) GridRows = h;
                        string imageUrl = (string)obj["ImageUrl"];
                        string base64 = (string)obj["Image"];

                        // The image comes from the first non-empty source in this order: the
                        // resource path passed in, the template's ImageUrl, then its embedded
                        // base64. When all three are empty, DeviceImage is left unchanged.
                        if (!string.IsNullOrWhiteSpace(OnBoardImage))
                        {
                            try
                            {
                                // The path is resolved as a relative resource URI. A null result
                                // or an exception leaves the image unchanged, and the template is
                                // still applied.
                                var resInfo = Application.GetResourceStream(
                                    new Uri(OnBoardImage, UriKind.Relative));
                                if (resInfo != null)
                                {
                                    using (var stream = resInfo.Stream)
                                    {
                                        byte[] bytesImage = new byte[stream.Length];
                                        stream.Read(bytesImage, 0, bytesImage.Length);
                                        LoadImageFromBytes(bytesImage);
                                    }
                                }
                            }
                            catch { }
                        }
                        else if (!string.IsNullOrWhiteSpace(imageUrl))
                        {
                            // Going through the setter starts the asynchronous download in
                            // LoadImageFromUrl.
                            ImageUrl = imageUrl;
                        }
                        else if (!string.IsNullOrWhiteSpace(base64))
                        {
                            LocalImageBase64 = base64;
                            LoadImageFromBase64(base64);
                        }

                        // 解析 LED 坐标
                        LedPoints.Clear();
                        var coordsArray = obj["LedCoordinates"] as JArray;
                        if (coordsArray != null)
                        {
                            int idx = 1;
                            foreach (JArray coord in coordsArray.Cast<JArray>())
                            {
                                int x = (int)coord[0];
                                int y = (int)coord[1];
                                // Coordinates outside the grid are dropped without using up an
                                // index. On a 15-wide grid, [0,0], [20,0], [1,0] become points 1
                                // and 2.
                                if (x >= 0 && x < GridColumns && y >= 0 && y < GridRows)
                                {
                                    LedPoints.Add(new LedPointModel { X = x, Y = y, Index = idx++ });
                                }
                            }
                        }

                        _nextIndex = LedPoints.Count + 1;
                        LedCount = LedPoints.Count;
                        return;
                    }
                    catch { }
                }
            }
            catch { }
        }

        /// <summary>
        /// 当 LED 点集合变化时，按添加顺序重新分配 Index
        /// </summary>
        private void UpdateLedCount()
        {
            // Rewrites every Index from its position, so indices are always 1..Count with no gaps
            // after any add, remove or clear.
            for (int i = 0; i < LedPoints.Count; i++)
            {
                LedPoints[i].Index = i + 1;
            }
            _nextIndex = LedPoints.Count + 1;
            LedCount = LedPoints.Count;
        }

        public string ProductName
        {
            get => _productName;
            set => SetProperty(ref _productName, value);
        }

        public string Brand
        {
            get => _brand;
            set => SetProperty(ref _brand, value);
        }

        public string Author
        {
            get => _author;
            set => SetProperty(ref _author, value);
        }

        public string ModelType
        {
            get => _modelType;
            set => SetProperty(ref _modelType, value);
        }

        public int GridColumns
        {
            get => _gridColumns;
            set
            {
                // Out-of-range sizes are clamped: 0 becomes 1 and 300 becomes 256. Points already
                // outside a smaller grid are not moved or removed here.
                int clamped = Math.Max(1, Math.Min(256, value));
                SetProperty(ref _gridColumns, clamped);
            }
        }

        public int GridRows
        {
            get => _gridRows;
            set
            {
                int clamped = Math.Max(1, Math.Min(256, value));
                SetProperty(ref _gridRows, clamped);
            }
        }

        public int LedCount
        {
            get => _ledCount;
            set => SetProperty(ref _ledCount, value);
        }

        public int SelectedLedIndex
        {
            get => _selectedLedIndex;
            set
            {
                // Only a real change reaches the swap logic. The SelectedLed setter writes the
                // field directly, so selecting a point never triggers a reorder.
                if (SetProperty(ref _selectedLedIndex, value))
                {
                    OnSelectedLedIndexChanged(value);
                }
            }
        }

        public string ImageUrl
        {
            get => _imageUrl;
            set
            {
                SetProperty(ref _imageUrl, value);
                // Every assignment starts a load, even with the same URL; an empty value shows the
                // base64 image or clears the picture.
                LoadImageFromUrl(value);
            }
        }

        public ImageSource DeviceImage
        {
            get => _deviceImage;
            set => SetProperty(ref _deviceImage, value);
        }

        public string LocalImageBase64
        {
            get => _localImageBase64;
            set => SetProperty(ref _localImageBase64, value);
        }

        public ObservableCollection<LedPointModel> LedPoints { get; }

        /// <summary>
        /// Deselects the previous point and marks the new one. It copies the new point's index into
        /// the backing field, bypassing the swap logic, and then sends the index to the device.
        /// Setting null keeps the last index in _selectedLedIndex, which RemoveLed can still use.
        /// </summary>
        public LedPointModel SelectedLed
        {
            get => _selectedLed;
            set
            {
                if (_selectedLed != null) _selectedLed.IsSelected = false;
                SetProperty(ref _selectedLed, value);
                if (_selectedLed != null)
                {
                    _selectedLed.IsSelected = true;
                    _selectedLedIndex = _selectedLed.Index;
                    OnPropertyChanged(nameof(SelectedLedIndex));
                }
                UpdateBreatheSearchIndex();
            }
        }

        /// <summary>
        /// 当用户在TextBox中修改索引时调用，处理交换逻辑
        /// </summary>
        private void OnSelectedLedIndexChanged(int newIndex)
        {
            if (_isUpdatingSelection) return;

            _isUpdatingSelection = true;
            try
            {
                // This return sits inside the try, so the finally block still clears the guard
                // flag.
                if (newIndex <= 0) return;

                if (_selectedLed != null)
                {
                    int oldIndex = _selectedLed.Index;
                    if (newIndex == oldIndex) return;

                    if (newIndex > LedCount)
                        return;

                    var existingLed = LedPoints.FirstOrDefault(p => p.Index == newIndex);
                    if (existingLed != null)
                    {
                        // 如果新索引小于旧索引：[newIndex, oldIndex-1] 都要 +1
                        if (newIndex < oldIndex)
                        {
                            foreach (var p in LedPoints.Where(p => p.Index >= newIndex && p.Index < oldIndex).OrderBy(p => p.Index))
                            {
                                p.Index++;
                            }
                        }
                        // 如果新索引大于旧索引：[oldIndex+1, newIndex] 都要 -1
                        else
                        {
                            foreach (var p in LedPoints.Where(p => p.Index > oldIndex && p.Index <= newIndex).OrderBy(p => p.Index))
                            {
                                p.Index--;
                            }
                        }

                        _selectedLed.Index = newIndex;
                    }
                    else
                    {
                        _selectedLed.Index = newIndex;
                    }

                    // 按新 Index 重排 LedPoints 集合，使 Canvas 上标号顺序与 LED 顺序一致
                    var ordered = LedPoints.OrderBy(p => p.Index).ToList();
                    LedPoints.Clear();
                    foreach (var pt in ordered)
                        LedPoints.Add(pt);

                    // Renumbers again so _nextIndex and LedCount match the collection after the
                    // refill, and sends the selected point's new index to the device.
                    UpdateLedCount();
                    UpdateBreatheSearchIndex();
                }
            }
            finally
            {
                _isUpdatingSelection = false;
            }
        }

        [RelayCommand]
        private void RemoveLed()
        {
            if (LedPoints.Count == 0) return;

            // 优先使用当前选中的 LED，否则按当前索引查找
            LedPointModel led = null;
            if (_selectedLed != null)
            {
                led = _selectedLed;
            }
            else if (_selectedLedIndex > 0 && _selectedLedIndex <= LedCount)
            {
                led = LedPoints.FirstOrDefault(p => p.Index == _selectedLedIndex);
            }

            if (led != null)
            {
                // Removal renumbers every later point one lower through the collection handler.
                LedPoints.Remove(led);
                if (_selectedLed == led)
                {
                    // The backing fields are set directly, so the SelectedLedIndex setter never
                    // runs its swap logic with 0. Change notifications are raised by hand, and the
                    // device search index is reset to 0.
                    _selectedLed = null;
                    _selectedLedIndex = 0;
                    OnPropertyChanged(nameof(SelectedLed));
                    OnPropertyChanged(nameof(SelectedLedIndex));
                    UpdateBreatheSearchIndex();
                }
                UpdateLedCount();
            }
        }

        /// <summary>
        /// Returns null without changing anything for a cell outside the grid or one already
        /// holding a point. Otherwise it appends the point, selects it and returns it.
        /// </summary>
        public LedPointModel AddLedAt(int x, int y)
        {
            if (x < 0 || x >= GridColumns || y < 0 || y >= GridRows) return null;
            if (LedPoints.Any(p => p.X == x && p.Y == y)) return null;

            // The new point takes _nextIndex, which equals Count + 1 and so matches the position
            // it gets after the Add.
            var led = new LedPointModel { X = x, Y = y, Index = _nextIndex++ };
            LedPoints.Add(led);
            // 自动选中新添加的 LED
            SelectedLed = led;
            return led;
        }

        /// <summary>
        /// Same effect as setting SelectedLed; null clears the selection and sends index 0 to the
        /// device.
        /// </summary>
        public void SelectLed(LedPointModel led)
        {
            if (led == null)
            {
                SelectedLed = null;
                return;
            }
            SelectedLed = led;
        }

        /// <summary>
        /// Removes the point only when it is the last one. Comparing Index with Count works because
        /// UpdateLedCount keeps indices at 1..Count. Double-clicks on any other point do nothing.
        /// </summary>
        public void DoubleClickRemoveLed(LedPointModel led)
        {
            if (led == null || LedPoints.Count == 0) return;

            // 只允许删除最后一个（最高索引）的 LED 点
            // 这样可以防止删除中间点导致后续所有 LED 序号变化
            if (led.Index == LedPoints.Count)
            {
                if (SelectedLed == led) SelectedLed = null;
                LedPoints.Remove(led);
            }
        }

        /// <summary>
        /// Changes only the coordinates; the point keeps its index. A move outside the grid, or
        /// onto a cell held by another point, is ignored without a message.
        /// </summary>
        public void MoveLed(LedPointModel led, int newX, int newY)
        {
            if (led == null) return;
            if (newX < 0 || newX >= GridColumns || newY < 0 || newY >= GridRows) return;
            if (LedPoints.Any(p => p != led && p.X == newX && p.Y == newY)) return;

            led.X = newX;
            led.Y = newY;
        }

        private void StartBreathe()
        {
            if (CurrentChannel != null)
            {
                _deviceIocService.Worker.StartModelEditorBreathe(CurrentChannel);
            }
        }

        private void StopBreathe()
        {
            _deviceIocService.Worker.ExitMain();
        }

        /// <summary>
        /// Sends the selected point's index cast to ushort, or 0 when nothing is selected.
        /// </summary>
        private void UpdateBreatheSearchIndex()
        {
            if (_selectedLed != null)
            {
                _deviceIocService.Worker.UpdateModelEditorSearchLEDIndex((ushort)_selectedLed.Index);
            }
            else
            {
                _deviceIocService.Worker.UpdateModelEditorSearchLEDIndex(0);
            }
        }

        #endregion

        [RelayCommand]
        private void OnClose()
        {
            StopBreathe();
            BRIRILIO.Helper.DialogHelper.CloseDialog();
        }

        [RelayCommand]
        private void OnOpen()
        {
            var dialog = new OpenFileDialog
            {
                Filter = "Model|*.json",
                InitialDirectory = System.IO.Path.Combine(AppContext.BaseDirectory,
                    "SRGBPlugins", "WhirlwindFX", "Components")
            };
            if (dialog.ShowDialog() == true)
            {
                try
                {
                    string json = System.IO.File.ReadAllText(dialog.FileName);
                    var obj = JObject.Parse(json);

                    // 读取元数据
                    ProductName = (string)obj["ProductName"] ?? "";
                    Brand = (string)obj["Brand"] ?? "CompGen";
                    Author = (string)obj["Author"] ?? "BRIRILIO";
                    GridColumns = (int)obj["Width"];
                    GridRows = (int)obj["Height"];
                    ImageUrl = (string)obj["ImageUrl"] ?? "";
                    string base64 = (string)obj["Image"] ?? "";
                    LocalImageBase64 = base64;
                    if (!string.IsNullOrWhiteSpace(ImageUrl))
                    {
                        LoadImageFromUrl(ImageUrl);
                    }
                    else if (!string.IsNullOrWhiteSpace(base64))
                    {
                        LocalImageBase64 = base64;
                        LoadImageFromBase64(base64);
                    }
                    else
                    {
                        DeviceImage = null;
                    }
                    // 解析 LED 坐标
                    LedPoints.Clear();
                    var coordsArray = obj["LedCoordinates"] as JArray;
                    if (coordsArray != null)
                    {
                        int index = 1;
                        foreach (JArray coord in coordsArray.Cast<JArray>())
                        {
                            int x = (int)coord[0];
                            int y = (int)coord[1];
                            // Applies the same rule as the template loader: points outside the
                            // grid are skipped and the indices stay consecutive.
                            if (x >= 0 && x < GridColumns && y >= 0 && y < GridRows)
                            {
                                LedPoints.Add(new LedPointModel { X = x, Y = y, Index = index++ });
                            }
                        }
                    }
                    _nextIndex = LedPoints.Count + 1;
                    LedCount = LedPoints.Count;
                }
                catch (Exception ex)
                {
                    GrowlHelper.Error(string.Format(LangProvider.Instance.ModelEditorViewModelOpenFileFailed, ex.Message));
                }
            }
        }

        [RelayCommand]
        private void OnReset()
        {
            LedPoints.Clear();
            _nextIndex = 1;
            LedCount = 0;
            ProductName = _rgbDevice.Text ?? "";
            Brand = "CompGen";
            ImageUrl = "";
            LocalImageBase64 = "";
            DeviceImage = null;
        }

        [RelayCommand]
        private void OnSaveAs()
        {
            if (string.IsNullOrWhiteSpace(ProductName))
            {
                GrowlHelper.Error(LangProvider.Instance.ModelEditorViewModelNeedProductName);
                return;
            }
            if (LedPoints.Count == 0)
            {
                GrowlHelper.Error(LangProvider.Instance.ModelEditorViewModelNeedLedPoint);
                return;
            }

            var dialog = new SaveFileDialog
            {
                Filter = "Model JSON|*.json",
                DefaultExt = ".json",
                FileName = ProductName + ".json",
            };
            if (dialog.ShowDialog() == true)
            {
                try
                {
                    string json = BuildModelJson();
                    System.IO.File.WriteAllText(dialog.FileName, json);
                    GrowlHelper.Success(LangProvider.Instance.ModelEditorViewModelSaveFileSuccess);
                }
                catch (Exception ex)
                {
                    GrowlHelper.Error(string.Format(LangProvider.Instance.ModelEditorViewModelSaveFileFailed, ex.Message));
                }
            }
        }

        [RelayCommand]
        private void OnOpenLocalImage()
        {
            var dialog = new OpenFileDialog
            {
                Filter = "图片|*.jpg;*.jpeg;*.png;*.bmp;*.gif",
                Title = LangProvider.Instance.ModelEditorViewModelOpenLocalImageTitle,
            };
            if (dialog.ShowDialog() == true)
            {
                try
                {
                    byte[] bytes = System.IO.File.ReadAllBytes(dialog.FileName);
                    LocalImageBase64 = Convert.ToBase64String(bytes);
                    LoadImageFromBase64(LocalImageBase64);
                    if (string.IsNullOrWhiteSpace(ImageUrl))
                    {
                        LoadImageFromBase64(LocalImageBase64);
                    }
                }
                catch (Exception ex)
                {
                    GrowlHelper.Error(string.Format(LangProvider.Instance.ModelEditorViewModelLoadImageFailed, ex.Message));
                }
            }
        }

        #region 图片加载

        /// <summary>
        /// An empty URL shows the base64 image if there is one, otherwise it clears the picture. A
        /// non-empty URL is downloaded on the thread pool, so the call returns before the image
        /// changes. The outer catch only covers starting the task.
        /// </summary>
        private void LoadImageFromUrl(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                if (!string.IsNullOrWhiteSpace(LocalImageBase64))
                {
                    LoadImageFromBase64(LocalImageBase64);
                    return;
                }

                DeviceImage = null;
                return;
            }

            try
            {
                Task.Run(() =>
                {
                    try
                    {
                        using (var client = new WebClient())
                        {
                            byte[] data = client.DownloadData(url);
                            // DeviceImage is bound to the view, so it is set through the
                            // dispatcher on the UI thread; a URL that has since been replaced
                            // is dropped.
                            Application.Current.Dispatcher.Invoke(() =>
                            {
                                // If the URL changes from A to B and A finishes later, A's bytes
                                // are discarded because A no longer equals ImageUrl.
                                if (url == ImageUrl) LoadImageFromBytes(data);
                            });
                        }
                    }
                    catch
                    {
                        // After a failed download, the base64 image is shown if this URL is still
                        // current; otherwise the current image stays.
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            if (url == ImageUrl && !string.IsNullOrWhiteSpace(LocalImageBase64))
                            {
                                LoadImageFromBase64(LocalImageBase64);
                            }
                        });
                    }
                });
            }
            catch
            {
                // 忽略
            }
        }

        /// <summary>
        /// Empty input or invalid base64 clears DeviceImage instead of throwing.
        /// </summary>
        private void LoadImageFromBase64(string base64)
        {
            if (string.IsNullOrWhiteSpace(base64))
            {
                DeviceImage = null;
                return;
            }

            try
            {
                byte[] data = Convert.FromBase64String(base64);
                LoadImageFromBytes(data);
            }
            catch
            {
                DeviceImage = null;
            }
        }

        /// <summary>
        /// OnLoad makes EndInit read the whole stream, so disposing the MemoryStream afterwards
        /// does not affect the bitmap. Freeze makes it read-only and usable from any thread. Data
        /// that cannot be decoded clears the image.
        /// </summary>
        private void LoadImageFromBytes(byte[] bytes)
        {
            try
            {
                using (var stream = new System.IO.MemoryStream(bytes))
                {
                    var bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.StreamSource = stream;
                    bitmap.EndInit();
                    bitmap.Freeze();
                    DeviceImage = bitmap;
                }
            }
            catch
            {
                DeviceImage = null;
            }
        }

        #endregion

        #region JSON 构建

        /// <summary>
        /// Sorts the points by Index and writes three parallel arrays in that order. LedMapping
        /// holds the zero-based indices, for example [0, 1, 2] for three points, along with
        /// coordinates as [x,y] and names Led1, Led2 and so on. The arrays are built as text and
        /// inserted raw, so they keep their ten-per-line layout.
        /// </summary>
        private string BuildModelJson()
        {
            // 确保按 Index 排序
            var sortedPoints = LedPoints.OrderBy(p => p.Index).ToList();

            // 构建 LedMapping（索引从0开始）
            var mappingStr = ArrayToGroupedJson(
                sortedPoints.Select(p => (p.Index - 1).ToString()).ToArray(), 10);

            // 构建坐标字符串
            var coordsStr = ArrayToGroupedJson(
                sortedPoints.Select(p => $"[{p.X},{p.Y}]").ToArray(), 10);

            // 构建 LedNames
            var namesStr = ArrayToGroupedJson(
                sortedPoints.Select(p =>
                {
                    // JsonConvert.ToString yields the name as a quoted JSON string, so it is valid
                    // inside the raw array.
                    return JsonConvert.ToString($"Led{p.Index}");
                }).ToArray(), 10);

            // 使用 JsonTextWriter 构建 JSON，保持 4 空格缩进
            var sb = new System.Text.StringBuilder();
            using (var sw = new System.IO.StringWriter(sb))
            using (var writer = new JsonTextWriter(sw))
            {
                writer.Formatting = Formatting.Indented;
                writer.Indentation = 4;
                writer.WriteStartObject();

                    WriteProp(writer, "ProductName", ProductName);
                    WriteProp(writer, "DisplayName", ProductName);
                    WriteProp(writer, "Brand", Brand ?? "CompGen");
                    WriteProp(writer, "Type", ModelType ?? "custom");
                    WriteProp(writer, "LedCount", sortedPoints.Count);
                    WriteProp(writer, "Width", GridColumns);
                    WriteProp(writer, "Height", GridRows);
                    // Uses the device the editor was opened for, even after another device was
                    // picked in OnSelectDevice.
                    WriteProp(writer, "DeviceType", (int)_rgbDevice.DeviceType);
                    WriteProp(writer, "DefaultDevNumber", 1);
                    WriteProp(writer, "Author", Author);
                    writer.WritePropertyName("LedMapping");
                    // WriteRawValue inserts the string unchecked, so ArrayToGroupedJson must
                    // produce valid JSON.
                    writer.WriteRawValue(mappingStr);
                    writer.WritePropertyName("LedCoordinates");
                    writer.WriteRawValue(coordsStr);
                    writer.WritePropertyName("LedNames");
                    writer.WriteRawValue(namesStr);
                    WriteProp(writer, "ImageUrl", ImageUrl ?? "");
                    WriteProp(writer, "Image", LocalImageBase64 ?? "");
                writer.WriteEndObject();
            }
            return sb.ToString();
        }

        /// <summary>
        /// 构建带换行的 JSON 数组字符串（每 groupSize 个换行）
        /// </summary>
        private static string ArrayToGroupedJson(string[] elements, int groupSize)
        {
            var sb = new System.Text.StringBuilder();
            sb.Append('\n').Append("        ").Append('[').Append('\n');
            sb.Append("            ");

            for (int i = 0; i < elements.Length; i++)
            {
                if (i > 0)
                {
                    sb.Append(',');
                    sb.Append(i % groupSize == 0 ? "\n            " : " ");
                }
                sb.Append(elements[i]);
            }

            sb.Append('\n').Append("        ").Append(']');
            return sb.ToString();
        }

        /// <summary>
        /// A null string is written as "" so the key is never omitted or null.
        /// </summary>
        private static void WriteProp(JsonTextWriter writer, string name, string value)
        {
            writer.WritePropertyName(name);
            writer.WriteValue(value ?? "");
        }

        private static void WriteProp(JsonTextWriter writer, string name, int value)
        {
            writer.WritePropertyName(name);
            writer.WriteValue(value);
        }

        #endregion

        #region 布局操作命令

        [RelayCommand]
        private void OnRotate()
        {
            if (LedPoints.Count == 0) return;

            // 顺时针旋转 90°：(X, Y) -> (H - 1 - Y, X)
            // 旋转后宽高互换
            int newWidth = GridRows;
            int newHeight = GridColumns;

            foreach (var led in LedPoints)
            {
                int newX = GridRows - 1 - led.Y;
                int newY = led.X;
                led.X = newX;
                led.Y = newY;
            }

            // Both values are already within 1..256, so the clamp leaves them unchanged.
            GridColumns = newWidth;
            GridRows = newHeight;

            RefreshCanvas();
        }

        [RelayCommand]
        private void OnMirrorHorizontal()
        {
            if (LedPoints.Count == 0) return;

            foreach (var led in LedPoints)
            {
                led.X = GridColumns - 1 - led.X;
            }

            RefreshCanvas();
        }

        [RelayCommand]
        private void OnMirrorVertical()
        {
            if (LedPoints.Count == 0) return;

            foreach (var led in LedPoints)
            {
                led.Y = GridRows - 1 - led.Y;
            }

            RefreshCanvas();
        }

        [RelayCommand]
        private void OnShiftUp()
        {
            if (LedPoints.Count == 0) return;

            // The whole shift is refused if any point would leave the grid. All points move
            // together, so two points never land on the same cell.
            if (LedPoints.Any(p => p.Y <= 0))
            {
                GrowlHelper.Error(LangProvider.Instance.ModelEditorViewModelShiftUpBlocked);
                return;
            }

            foreach (var led in LedPoints)
            {
                led.Y -= 1;
            }

            RefreshCanvas();
        }

        [RelayCommand]
        private void OnShiftDown()
        {
            if (LedPoints.Count == 0) return;

            if (LedPoints.Any(p => p.Y >= GridRows - 1))
            {
                GrowlHelper.Error(LangProvider.Instance.ModelEditorViewModelShiftDownBlocked);
                return;
            }

            foreach (var led in LedPoints)
            {
                led.Y += 1;
            }

            RefreshCanvas();
        }

        [RelayCommand]
        private void OnShiftLeft()
        {
            if (LedPoints.Count == 0) return;

            if (LedPoints.Any(p => p.X <= 0))
            {
                GrowlHelper.Error(LangProvider.Instance.ModelEditorViewModelShiftLeftBlocked);
                return;
            }

            foreach (var led in LedPoints)
            {
                led.X -= 1;
            }

            RefreshCanvas();
        }

        [RelayCommand]
        private void OnShiftRight()
        {
            if (LedPoints.Count == 0) return;

            if (LedPoints.Any(p => p.X >= GridColumns - 1))
            {
                GrowlHelper.Error(LangProvider.Instance.ModelEditorViewModelShiftRightBlocked);
                return;
            }

            foreach (var led in LedPoints)
            {
                led.X += 1;
            }

            RefreshCanvas();
        }

        /// <summary>
        /// Re-adds the same objects so the view redraws the changed positions. Each step runs
        /// UpdateLedCount, but the order is unchanged, so every index stays as it was.
        /// </summary>
        private void RefreshCanvas()
        {
            var points = LedPoints.ToList();
            LedPoints.Clear();
            foreach (var point in points)
            {
                LedPoints.Add(point);
            }
        }

        #endregion

        [RelayCommand]
        private async Task OnSave()
        {
            if (string.IsNullOrWhiteSpace(ProductName))
            {
                GrowlHelper.Error(LangProvider.Instance.ModelEditorViewModelNeedProductName);
                return;
            }
            if (LedPoints.Count == 0)
            {
                GrowlHelper.Error(LangProvider.Instance.ModelEditorViewModelNeedLedPoint);
                return;
            }

            string json = BuildModelJson();

            // 1. 合并到 SRGBPlugins/WhirlwindFX/Components/（程序输出目录）
            string componentsDir = System.IO.Path.Combine(AppContext.BaseDirectory,
                "SRGBPlugins", "WhirlwindFX", "Components");
            // 2. 合并到 DEV_LED_MAP/（程序输出目录）
            string mapDir = System.IO.Path.Combine(AppContext.BaseDirectory, "DEV_LED_MAP");

            // 确保目录存在
            System.IO.Directory.CreateDirectory(componentsDir);
            System.IO.Directory.CreateDirectory(mapDir);

            string fileName = ProductName + ".json";
            string componentsPath = System.IO.Path.Combine(componentsDir, fileName);
            string mapPath = System.IO.Path.Combine(mapDir, fileName);

            try
            {
                // 写入两个位置
                System.IO.File.WriteAllText(componentsPath, json);
                System.IO.File.WriteAllText(mapPath, json);

                // 下发 LED 到设备
                var sortedPoints = LedPoints.OrderBy(p => p.Index).ToList();
                await DialogHelper.Loading(() =>
                {
                    // Points are sent in Index order, with the count and the grid size cast to
                    // ushort; the grid size never exceeds 256.
                    var ledMap = sortedPoints.Select(p => new System.Windows.Point(p.X, p.Y)).ToArray();
                    bool success = _deviceIocService.WriteModelData(
                        _rgbDevice, ledMap, (ushort)sortedPoints.Count, (ushort)GridColumns, (ushort)GridRows);

                    System.Threading.Thread.Sleep(500);
                    if (success)
                        GrowlHelper.Success(LangProvider.Instance.ModelEditViewModelMsg1);
                    else
                        GrowlHelper.Error(LangProvider.Instance.ModelEditViewModelMsg2);
                });

                // 关闭对话框（在UI线程）
                StopBreathe();
                DialogHelper.CloseDialog();

                // 通知父页面刷新设备列表（await UI操作）
                if (OnSaveCompleted != null)
                {
                    await OnSaveCompleted();
                }
            }
            catch (Exception ex)
            {
                GrowlHelper.Error(string.Format(LangProvider.Instance.ModelEditorViewModelSaveFileFailed, ex.Message));
            }
        }
    }
}
