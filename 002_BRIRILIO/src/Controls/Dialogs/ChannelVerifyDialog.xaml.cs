/*
 * Shows the LEDs of one controller channel as points on a grid and lets the user rotate, mirror
 * and pick them, while the background worker runs a breathing preview on the channel. The
 * constructor copies the channel's hue into the three colour properties, builds the point layout
 * from the channel's device and then derives one search entry per point. For general devices the
 * layout is a single row; for other devices it comes from a JSON map matched by device type,
 * repeated side by side for each chained device. Hue edits are written into the channel's effect
 * and committed at once, and picking a point sends its index to the worker. Rotate and mirror
 * commands change the shared point collection in place and then refresh it, and exit and search
 * requests leave the control as bubbling routed events.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using BRIRILIO.Model.Controller.ViewObject;
using BRIRILIO.Pages.Controller.ViewModel;
using BRIRILIO.Protocol.Controller;
using HandyControl.Data;
using HandyControl.Interactivity;
using CommunityToolkit.Mvvm.Input;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Collections.Generic;

namespace BRIRILIO.Controls.Dialogs
{
    public partial class ChannelVerifyDialog : UserControl
    {
        /// <summary>
        /// Channel whose effect receives hue edits and whose device, LED count and device count
        /// decide the layout.
        /// </summary>
        private readonly ChannelModel _channel;
        /// <summary>
        /// Worker that drives the device preview; every call on it is null-conditional, so the
        /// dialog still runs when none is given.
        /// </summary>
        private readonly ControllerBackgroundWorker _worker;
        /// <summary>
        /// Backing list of grid points; LedPoints holds this same instance, so every change here is
        /// what bound views show.
        /// </summary>
        private ObservableCollection<LedPointModel> _ledPoints;
        #region Events

        /// <summary>
        /// Raised when the Cancel command runs, so the host can close the dialog.
        /// </summary>
        public static readonly RoutedEvent ExitEvent =
            EventManager.RegisterRoutedEvent(nameof(Exit), RoutingStrategy.Bubble, typeof(RoutedEventHandler),
                typeof(DeviceSelectionDialog));

        /// <summary>
        /// Carries a SearchLEDModel in Info when the state-changed command runs.
        /// </summary>
        public static readonly RoutedEvent SearchEvent =
            EventManager.RegisterRoutedEvent(nameof(Search), RoutingStrategy.Bubble,
                typeof(EventHandler<FunctionEventArgs<SearchLEDModel>>),
                typeof(DeviceSelectionDialog));

        public event RoutedEventHandler Exit
        {
            add => AddHandler(ExitEvent, value);
            remove => RemoveHandler(ExitEvent, value);
        }

        public event EventHandler<FunctionEventArgs<SearchLEDModel>> Search
        {
            add => AddHandler(SearchEvent, value);
            remove => RemoveHandler(SearchEvent, value);
        }

        #endregion

        #region Properties

        public static readonly DependencyProperty HueRProperty =
            DependencyProperty.Register("HueR", typeof(byte), typeof(ChannelVerifyDialog),
                new PropertyMetadata((byte)0, OnHueChanged));

        public byte HueR
        {
            get => (byte)GetValue(HueRProperty);
            set => SetValue(HueRProperty, value);
        }

        public static readonly DependencyProperty HueGProperty =
            DependencyProperty.Register("HueG", typeof(byte), typeof(ChannelVerifyDialog),
                new PropertyMetadata((byte)0, OnHueChanged));

        public byte HueG
        {
            get => (byte)GetValue(HueGProperty);
            set => SetValue(HueGProperty, value);
        }

        public static readonly DependencyProperty HueBProperty =
            DependencyProperty.Register("HueB", typeof(byte), typeof(ChannelVerifyDialog),
                new PropertyMetadata((byte)0, OnHueChanged));

        public byte HueB
        {
            get => (byte)GetValue(HueBProperty);
            set => SetValue(HueBProperty, value);
        }

        /// <summary>
        /// Shared change callback for all three hue properties; it forwards to the instance method,
        /// so a change to any one colour writes all three.
        /// </summary>
        private static void OnHueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ChannelVerifyDialog)d).OnHueChanged();
        }

        /// <summary>
        /// Copies the current hue into the channel's effect and commits it. While the constructor
        /// sets the hues, _channel is still unassigned, so those initial values are not written
        /// back or committed.
        /// </summary>
        private void OnHueChanged()
        {
            if (_channel != null)
            {
                _channel.Effect.HueR = HueR;
            }

            if (_channel != null)
            {
                _channel.Effect.HueG = HueG;
            }

            if (_channel != null)
            {
                _channel.Effect.HueB = HueB;
            }

            _channel?.CommitEdit();
        }

        /// <summary>
        /// Bound to the canvas; holds _ledPoints after construction.
        /// </summary>
        public static readonly DependencyProperty LedPointsProperty =
            DependencyProperty.Register(nameof(LedPoints), typeof(IEnumerable), typeof(ChannelVerifyDialog),
                new PropertyMetadata());

        public IEnumerable LedPoints
        {
            get => (IEnumerable)GetValue(LedPointsProperty);
            set => SetValue(LedPointsProperty, value);
        }

        /// <summary>
        /// Column count of the canvas grid, 15 until a layout sets it; rotation swaps it with
        /// GridRows.
        /// </summary>
        public static readonly DependencyProperty GridColumnsProperty =
            DependencyProperty.Register(nameof(GridColumns), typeof(int), typeof(ChannelVerifyDialog),
                new PropertyMetadata(15));

        public int GridColumns
        {
            get => (int)GetValue(GridColumnsProperty);
            set => SetValue(GridColumnsProperty, value);
        }

        public static readonly DependencyProperty GridRowsProperty =
            DependencyProperty.Register(nameof(GridRows), typeof(int), typeof(ChannelVerifyDialog),
                new PropertyMetadata(15));

        public int GridRows
        {
            get => (int)GetValue(GridRowsProperty);
            set => SetValue(GridRowsProperty, value);
        }

        public static readonly DependencyProperty SearchLEDsProperty =
            DependencyProperty.Register(nameof(SearchLEDs), typeof(SearchLEDModel[]), typeof(ChannelVerifyDialog),
                new PropertyMetadata());

        /// <summary>
        /// One search entry for each LED of the loaded map.
        /// </summary>
        public SearchLEDModel[] SearchLEDs
        {
            get => (SearchLEDModel[])GetValue(SearchLEDsProperty);
            set => SetValue(SearchLEDsProperty, value);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Order matters here: the hues are set before _channel, so the change callback does not
        /// commit the values just read. The layout is loaded before SearchLEDs is built, so the
        /// search entries match the loaded points.
        /// </summary>
        public ChannelVerifyDialog(ChannelModel channel, ControllerBackgroundWorker worker)
        {
            InitializeComponent();
            HueR = channel.Effect.HueR;
            HueG = channel.Effect.HueG;
            HueB = channel.Effect.HueB;
            _channel = channel;
            _worker = worker;
            _ledPoints = new ObservableCollection<LedPointModel>();
            LedPoints = _ledPoints;
            LoadLedMapFromDevice();
            // One entry per point carrying the point's 1-based index; for example, two chained
            // five-LED devices give indices 1 to 10.
            SearchLEDs = _ledPoints.Select(x => new SearchLEDModel(null, (ushort)x.Index)).ToArray();
            // The preview starts only after the layout is ready.
            _worker?.StartModelEditorBreathe(_channel);

            // Routes the Cancel command to OnCancel, which raises Exit.
            CommandBindings.Add(new CommandBinding(ControlCommands.Cancel, OnCancel));
        }

        /// <summary>
        /// The event's OriginalSource must be the LedPointModel itself; its index is sent to the
        /// worker, and any other source is ignored.
        /// </summary>
        private void OnCanvasLedSelected(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is LedPointModel led)
            {
                _worker?.UpdateModelEditorSearchLEDIndex((ushort)led.Index);
            }
        }

        /// <summary>
        /// Fills _ledPoints and sets the grid size from the channel's device. It returns with no
        /// points when there is no device, the device count is zero, no map folder exists or no map
        /// file matches. All exceptions are swallowed, so a failed load keeps whatever points were
        /// added so far.
        /// </summary>
        private void LoadLedMapFromDevice()
        {
            var device = _channel?.Device;
            if (device == null) return;

            byte deviceCount = _channel.DeviceCount;
            if (deviceCount == 0) return;

            try
            {
                if (device.DeviceType == 0)
                {
                    // General devices are laid out as a single row of LedCount LEDs
                    int widthLED = _channel.LedCount;
                    GridColumns = widthLED;
                    GridRows = 1;
                    _ledPoints.Clear();
                    
                    for (int x = 0; x < widthLED; x++)
                    {
                        _ledPoints.Add(new LedPointModel { X = x, Y = 0, Index = x + 1 });
                    }
                    // Example: LedCount 5 and device count 2 first give points at X 0 to 4 with
                    // indices 1 to 5; the offset step then widens this to 10 columns with indices
                    // 1 to 10.
                    ApplyDeviceCountOffset(deviceCount, widthLED, 1);
                    return;
                }

                // The map folder is looked for next to the executable first, then under the nested
                // Pages/Controller path.
                string mapDir = Path.Combine(AppContext.BaseDirectory, "DEV_LED_MAP");
                if (!Directory.Exists(mapDir))
                {
                    mapDir = Path.Combine(AppContext.BaseDirectory, "BRIRILIO", "Pages", "Controller", "DEV_LED_MAP");
                    if (!Directory.Exists(mapDir)) return;
                }

                var files = Directory.GetFiles(mapDir, "*.json");
                int baseWidth = 0;
                int baseHeight = 0;
                bool found = false;

                // Takes the first file, in the order GetFiles returns them, whose DeviceType
                // equals the device's. A file that cannot be read or parsed is skipped by the
                // inner catch, and the search goes on.
                foreach (var file in files)
                {
                    try
                    {
                        var text = File.ReadAllText(file);
                        var jsonAllow = JObject.Parse(text);
                        
                        int deviceType = (int)jsonAllow["DeviceType"];
                        if (deviceType == device.DeviceType)
                        {
                            int w = (int)jsonAllow["Width"];
                            int h = (int)jsonAllow["Height"];
                            baseWidth = w;
                            baseHeight = h;
                            
                            // A non-positive size keeps the previous grid dimension, and the
                            // coordinate check below then uses that value.
                            if (w > 0) GridColumns = w;
                            if (h > 0) GridRows = h;

                            _ledPoints.Clear();
                            JArray coordinates = jsonAllow["LedCoordinates"] as JArray;
                            if (coordinates != null)
                            {
                                int ledIndex = 1;
                                foreach (JArray coord in coordinates.Cast<JArray>())
                                {
                                    int cx = (int)coord[0];
                                    int cy = (int)coord[1];
                                    // Coordinates outside the grid are dropped, and ledIndex only
                                    // advances for kept points, so indices stay 1-based and
                                    // gap-free. For example, three coordinates where the second is
                                    // out of range give indices 1 and 2.
                                    if (cx >= 0 && cx < GridColumns && cy >= 0 && cy < GridRows)
                                    {
                                        _ledPoints.Add(new LedPointModel { X = cx, Y = cy, Index = ledIndex++ });
                                    }
                                }
                            }
                            found = true;
                            break;
                        }
                    }
                    catch { }
                }

                // Only a matched map is repeated per device. baseWidth comes from the file's Width
                // even when that is not positive, and the offset method rejects such a width.
                if (found)
                {
                    ApplyDeviceCountOffset(deviceCount, baseWidth, baseHeight);
                }
            }
            catch { }
        }

        /// <summary>
        /// Repeats the current single-device layout deviceCount times along X; it does nothing for
        /// one device or a non-positive width. Example: base width 8 with points at X 0 and 7 and
        /// three devices gives 24 columns and points at X 0, 7, 8, 15, 16, 23 with indices 1 to 6.
        /// Rows are left unchanged.
        /// </summary>
        private void ApplyDeviceCountOffset(byte deviceCount, int baseWidth, int baseHeight)
        {
            if (deviceCount <= 1 || baseWidth <= 0) return;

            // Snapshot taken before clearing, because the loop reads the base points while
            // refilling the same collection.
            var basePoints = _ledPoints.ToList();
            // Devices are placed side by side, so the width multiplies
            GridColumns = baseWidth * deviceCount;
            _ledPoints.Clear();
            
            int currentLedIndex = 1;
            for (int dev = 0; dev < deviceCount; dev++)
            {
                int xOffset = dev * baseWidth;
                foreach (var pt in basePoints)
                {
                    _ledPoints.Add(new LedPointModel
                    {
                        X = pt.X + xOffset,
                        Y = pt.Y,
                        Index = currentLedIndex++
                    });
                }
            }
        }

        #endregion

        private void OnCancel(object sender, ExecutedRoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(ExitEvent));
        }

        /// <summary>
        /// The CommunityToolkit generator exposes this as StateChangedCommand; it raises Search
        /// with the given entry as Info.
        /// </summary>
        [RelayCommand]
        private void OnStateChanged(SearchLEDModel searchLEDModel)
        {
            RaiseEvent(new FunctionEventArgs<SearchLEDModel>(SearchEvent, this)
                { Info = searchLEDModel });
        }

        /// <summary>
        /// Clears and re-adds the same point objects so that the collection raises change
        /// notifications and bound views redraw after points were changed in place.
        /// </summary>
        private void RefreshCanvas()
        {
            var pts = _ledPoints.ToList();
            _ledPoints.Clear();
            foreach (var p in pts)
            {
                _ledPoints.Add(p);
            }
        }

        /// <summary>
        /// Exposed as RotateCommand. It rotates every point 90 degrees clockwise inside the grid
        /// and swaps the grid's dimensions. Example: in a 4-column, 3-row grid, point (0,0) becomes
        /// (2,0) and the grid becomes 3 columns by 4 rows.
        /// </summary>
        [RelayCommand]
        private void OnRotate()
        {
            if (_ledPoints.Count == 0) return;

            // The old sizes are kept in locals because the formula uses them and they are swapped
            // afterwards.
            int maxX = GridColumns;
            int maxY = GridRows;

            // Rotate 90 degrees clockwise
            foreach (var pt in _ledPoints)
            {
                int oldX = pt.X;
                int oldY = pt.Y;
                pt.X = maxY - 1 - oldY;
                pt.Y = oldX;
            }

            // Swap grid dimensions
            GridColumns = maxY;
            GridRows = maxX;
            RefreshCanvas();
        }

        /// <summary>
        /// Exposed as MirrorHorizontalCommand. With 10 columns, X 2 becomes 7 and X 9 becomes 0.
        /// </summary>
        [RelayCommand]
        private void OnMirrorHorizontal()
        {
            if (_ledPoints.Count == 0) return;

            int maxX = GridColumns;
            
            // Left to right flip
            foreach (var pt in _ledPoints)
            {
                pt.X = maxX - 1 - pt.X;
            }
            RefreshCanvas();
        }

        /// <summary>
        /// Exposed as MirrorVerticalCommand. With 3 rows, Y 0 and Y 2 swap while Y 1 stays.
        /// </summary>
        [RelayCommand]
        private void OnMirrorVertical()
        {
            if (_ledPoints.Count == 0) return;

            int maxY = GridRows;

            // Top to bottom flip
            foreach (var pt in _ledPoints)
            {
                pt.Y = maxY - 1 - pt.Y;
            }
            RefreshCanvas();
        }
    }
}
