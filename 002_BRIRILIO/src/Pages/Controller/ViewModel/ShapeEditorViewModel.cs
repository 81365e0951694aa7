/*
 * Edits a one-colour shape on a grid of up to 64 by 32 cells. The cells are kept in Cells as one
 * flat row-major bool array, indexed y * width + x. The size properties rebuild that array and
 * keep the overlapping top-left cells. The load and export commands read and write a JSON file
 * holding the name, author, size, image and a ShapeMapping array of 0/1 rows. The preview image
 * comes from a URL downloaded in the background, from base64 text kept in the file, or from a
 * local picture, and the download result is passed back through the dispatcher. Saving to the
 * device turns the flat cells into jagged rows and hands them to the device service.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using BRIRILIO.Helper;
using BRIRILIO.Model.Controller.ViewObject;
using BRIRILIO.Protocol.Controller;
using HandyControl.Data;
using HandyControl.Properties.Langs;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace BRIRILIO.Pages.Controller.ViewModel
{
    public partial class ShapeEditorViewModel : ObservableObject
    {
        private readonly ControllerDeviceIocService deviceIocService;
        private readonly ModeModel mode;

        /// <summary>
        /// These are the upper bounds for the grid. The constructor starts at this full 64 × 32
        /// size, so Cells begins with 2048 entries, and the file loader uses these values as the
        /// default Width and Height.
        /// </summary>
        public const int MaxGridColumns = 64;
        public const int MaxGridRows = 32;

        private int _gridColumns;
        private int _gridRows;
        private string _productName;
        private string _author;
        private string _imageUrl;
        private ImageSource _deviceImage;
        private string _localImageBase64;

        public ShapeEditorViewModel(ControllerDeviceIocService deviceIocService, ModeModel mode)
        {
            this.deviceIocService = deviceIocService;
            this.mode = mode;
            Cells = new bool[MaxGridColumns * MaxGridRows];
            _gridColumns = MaxGridColumns;
            _gridRows = MaxGridRows;
            _productName = "";
            _author = "";
            _imageUrl = "";
        }

        /// <summary>
        /// Load and clear change this array in place, so they raise PropertyChanged for Cells
        /// themselves. Only ResizeCells assigns a new array.
        /// </summary>
        public bool[] Cells { get; private set; }

        public int GridColumns
        {
            get => _gridColumns;
            // The value is clamped to 1..64 before it is stored, so setting 100 stores 64 and
            // setting 0 stores 1. ResizeCells runs only when the clamped value differs, and it
            // needs the old column count captured before SetProperty overwrites the field.
            set { int val = Math.Max(1, Math.Min(MaxGridColumns, value)); int oldColumns = _gridColumns; if (SetProperty(ref _gridColumns, val)) ResizeCells(oldColumns, _gridRows); }
        }

        public int GridRows
        {
            get => _gridRows;
            // Works like GridColumns but clamps to 1..32. The old row count is passed so the copy
            // stops at the rows that existed before.
            set { int val = Math.Max(1, Math.Min(MaxGridRows, value)); int oldRows = _gridRows; if (SetProperty(ref _gridRows, val)) ResizeCells(_gridColumns, oldRows); }
        }

        /// <summary>
        /// Builds a new Cells for the current size and copies the overlap of the old and new grids
        /// at the same (x, y). Cells outside the new grid are dropped and new cells start false.
        /// Example: shrinking 64 × 32 to 10 columns copies old index y * 64 + x to y * 10 + x for x
        /// &lt; 10, which keeps the left ten columns of every row.
        /// </summary>
        private void ResizeCells(int oldColumns, int oldRows)
        {
            int w = _gridColumns, h = _gridRows;
            int newCount = w * h;
            if (Cells == null || Cells.Length != newCount)
            {
                var oldData = Cells;
                var newData = new bool[newCount];
                if (oldData != null && oldData.Length > 0)
                {
                    int oldW = Math.Max(1, oldColumns);
                    int oldH = Math.Min(h, oldRows);
                    int copyW = Math.Min(w, oldW);
                    for (int y = 0; y < oldH; y++)
                        for (int x = 0; x < copyW; x++)
                        {
                            int oldIdx = y * oldW + x;
                            int newIdx = y * w + x;
                            // Keeps an array shorter than oldColumns × oldRows from indexing past
                            // either array.
                            if (oldIdx < oldData.Length && newIdx < newData.Length)
                                newData[newIdx] = oldData[oldIdx];
                        }
                }
                Cells = newData;
                OnPropertyChanged(nameof(Cells));
            }
        }

        public string ProductName
        {
            get => _productName;
            set => SetProperty(ref _productName, value);
        }

        public string Author
        {
            get => _author;
            set => SetProperty(ref _author, value);
        }

        public string ImageUrl
        {
            get => _imageUrl;
            // Every assignment starts LoadImageFromUrl, even when the value is unchanged, so
            // setting the same URL again downloads it again.
            set { SetProperty(ref _imageUrl, value); LoadImageFromUrl(value); }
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

        [RelayCommand]
        private void OnLoadFromFile()
        {
            var dialog = new OpenFileDialog
            {
                Filter = "Shape|*.json",
                InitialDirectory = Path.Combine(AppContext.BaseDirectory, "DEV_LED_MAP", "Shape_MAP"),
            };

            if (dialog.ShowDialog() == true)
            {
                try
                {
                    string json = File.ReadAllText(dialog.FileName);
                    int[][] mapping;

                    // Accepts either an object holding a ShapeMapping array, or a bare int[][]
                    // array, which is read with no other fields.
                    var obj = JToken.Parse(json) as JObject ?? new JObject();
                    // For a bare array, obj is the empty JObject, so every lookup below yields
                    // null and the defaults apply: empty name and author and a 64 × 32 grid.
                    var shapeArr = obj["ShapeMapping"] as JArray;
                    if (shapeArr != null)
                        mapping = shapeArr.ToObject<int[][]>();
                    else
                        mapping = JsonConvert.DeserializeObject<int[][]>(json);

                    ProductName = (string)obj["ProductName"] ?? "";
                    Author = (string)obj["Author"] ?? "";
                    string imageUrl = (string)obj["ImageUrl"];
                    string localImage = (string)obj["Image"];
                    // Width above the maximum is cut here, and values below one are raised by the
                    // setters. For example, Width 80 and Height 0 give a 64 × 1 grid.
                    int mapW = (int?)obj["Width"] ?? MaxGridColumns, mapH = (int?)obj["Height"] ?? MaxGridRows;
                    // The size is set before the cells are filled because a size change replaces
                    // Cells through ResizeCells. The Clear below then wipes the copied old
                    // content.
                    GridColumns = Math.Min(mapW, MaxGridColumns);
                    GridRows = Math.Min(mapH, MaxGridRows);

                    // A URL takes priority over an embedded image. Setting ImageUrl starts an
                    // asynchronous download and falls back to LocalImageBase64 if that download
                    // fails. Both are first taken from this file, so none of an earlier file's stays.
                    LocalImageBase64 = localImage ?? "";
                    // This resets the backing field without calling LoadImageFromUrl. A file with
                    // no URL therefore leaves ImageUrl empty, a download still running for the
                    // previous URL fails its url == ImageUrl check, and export no longer writes
                    // the old URL.
                    SetProperty(ref _imageUrl, "", nameof(ImageUrl));
                    if (!string.IsNullOrWhiteSpace(imageUrl))
                        ImageUrl = imageUrl;
                    else if (!string.IsNullOrWhiteSpace(localImage))
                    {
                        LocalImageBase64 = localImage;
                        LoadImageFromBase64(localImage);
                    }
                    else
                        DeviceImage = null;

                    // Only entries equal to 1 set a cell, any other number leaves it false, and
                    // rows or columns beyond the grid are ignored. Example: with w = 3, the row
                    // [0,1,2,1] sets only index y * 3 + 1.
                    Array.Clear(Cells, 0, Cells.Length);
                    int w = GridColumns, h = GridRows;
                    for (int y = 0; y < mapping.Length && y < h; y++)
                    {
                        var row = mapping[y];
                        for (int x = 0; x < row.Length && x < w; x++)
                        {
                            if (row[x] == 1)
                                Cells[y * w + x] = true;
                        }
                    }
                    // This is needed because the array changed in place, which SetProperty cannot
                    // detect.
                    OnPropertyChanged(nameof(Cells));
                }
                catch (Exception ex)
                {
                    // Any read, parse or conversion failure ends here. Properties assigned before
                    // the failure keep their new values.
                    GrowlHelper.Error(string.Format(LangProvider.Instance.ShapeEditorViewModelLoadFailed, ex.Message));
                }
            }
        }

        [RelayCommand]
        private async Task OnSaveToDevice()
        {
            // A shape with no cell set is refused before anything is sent.
            if (!Cells.Any(c => c))
            {
                GrowlHelper.Error(LangProvider.Instance.ShapeEditorViewModelShapeEmpty);
                return;
            }

            int w = GridColumns, h = GridRows;
            // Converts the flat array into h rows of w flags. For example, on a 4-wide grid
            // Cells[6] becomes datas[1][2].
            var datas = new bool[h][];
            for (int row = 0; row < h; row++)
            {
                datas[row] = new bool[w];
                for (int col = 0; col < w; col++)
                    datas[row][col] = Cells[row * w + col];
            }

            // The write runs inside the delegate passed to DialogHelper.Loading. Success or
            // failure is shown only after a 500 ms pause that follows the write.
            await DialogHelper.Loading(() =>
            {
                var result = deviceIocService.WriteTestFontData(mode, datas);
                System.Threading.Thread.Sleep(500);
                if (result)
                {
                    GrowlHelper.Success(LangProvider.Instance.ModelEditViewModelMsg1);
                }
                else
                {
                    GrowlHelper.Error(LangProvider.Instance.ModelEditViewModelMsg2);
                }
            });
        }

        [RelayCommand]
        private void OnExportToFile()
        {
            // Uses the same empty check as saving to the device, so a shape with every cell off is
            // never written to a file.
            if (!Cells.Any(c => c))
            {
                GrowlHelper.Error(LangProvider.Instance.ShapeEditorViewModelShapeEmpty);
                return;
            }

            // The suggested file name is the product name, or shape.json when the name is blank.
            var dialog = new SaveFileDialog
            {
                Filter = "Shape|*.json",
                InitialDirectory = Path.Combine(AppContext.BaseDirectory, "DEV_LED_MAP", "Shape_MAP"),
                FileName = string.IsNullOrWhiteSpace(ProductName) ? "shape.json" : $"{ProductName}.json"
            };

            if (dialog.ShowDialog() == true)
            {
                try
                {
                    string json = BuildShapeJson();
                    File.WriteAllText(dialog.FileName, json);
                    GrowlHelper.Success(LangProvider.Instance.ShapeEditorViewModelExportSuccess);
                }
                catch (Exception ex)
                {
                    GrowlHelper.Error(string.Format(LangProvider.Instance.ShapeEditorViewModelExportFailed, ex.Message));
                }
            }
        }

        /// <summary>
        /// Produces the format OnLoadFromFile reads. The metadata goes through an indented
        /// JsonTextWriter, and ShapeMapping is a hand-built block so each grid row stays on one
        /// line. For a 2 × 2 grid with only the top-left cell on, the rows are [1,0] and [0,0].
        /// </summary>
        private string BuildShapeJson()
        {
            int w = GridColumns, h = GridRows;
            var mappingSb = new StringBuilder();
            // The spaces match the writer's 4-space indentation, putting the outer bracket at
            // depth two and each row at depth three. Indented writing of the array itself would
            // put every 0/1 on its own line.
            mappingSb.Append('\n').Append("        ").Append('[').Append('\n');
            for (int y = 0; y < h; y++)
            {
                if (y > 0) mappingSb.Append(",\n");
                mappingSb.Append("            [");
                for (int x = 0; x < w; x++)
                {
                    if (x > 0) mappingSb.Append(',');
                    mappingSb.Append(Cells[y * w + x] ? '1' : '0');
                }
                mappingSb.Append(']');
            }
            mappingSb.Append('\n').Append("        ").Append(']');

            var sb = new StringBuilder();
            using (var sw = new StringWriter(sb))
            using (var writer = new JsonTextWriter(sw))
            {
                writer.Formatting = Newtonsoft.Json.Formatting.Indented;
                writer.Indentation = 4;
                writer.WriteStartObject();
                WriteProp(writer, "ProductName", ProductName);
                WriteProp(writer, "Author", Author);
                WriteProp(writer, "Width", w);
                WriteProp(writer, "Height", h);
                WriteProp(writer, "ImageUrl", ImageUrl ?? "");
                WriteProp(writer, "Image", LocalImageBase64 ?? "");
                writer.WritePropertyName("ShapeMapping");
                // WriteRawValue inserts the text unchanged, so the hand-built block must already
                // be valid JSON.
                writer.WriteRawValue(mappingSb.ToString());
                writer.WriteEndObject();
            }
            return sb.ToString();
        }

        private static void WriteProp(JsonTextWriter writer, string name, string value)
        {
            writer.WritePropertyName(name);
            // Null is written as an empty string, which the loader's blank checks treat the same
            // as a missing value.
            writer.WriteValue(value ?? "");
        }

        private static void WriteProp(JsonTextWriter writer, string name, int value)
        {
            writer.WritePropertyName(name);
            writer.WriteValue(value);
        }

        [RelayCommand]
        private void OnClear()
        {
            // Clears the cells in place and keeps the grid size. The explicit notification
            // refreshes the bindings.
            Array.Clear(Cells, 0, Cells.Length);
            OnPropertyChanged(nameof(Cells));
        }

        [RelayCommand]
        private void OnOpenLocalImage()
        {
            var dialog = new OpenFileDialog
            {
                Filter = "图片|*.jpg;*.jpeg;*.png;*.bmp;*.gif",
                Title = LangProvider.Instance.ShapeEditorViewOpenLocalImageTitle
            };

            if (dialog.ShowDialog() == true)
            {
                try
                {
                    // The picture's bytes are kept as base64 so that export embeds them under
                    // Image. ImageUrl is not changed, so a non-empty URL still wins over this
                    // image when the file is loaded again.
                    byte[] bytes = File.ReadAllBytes(dialog.FileName);
                    LocalImageBase64 = Convert.ToBase64String(bytes);
                    LoadImageFromBase64(LocalImageBase64);
                }
                catch (Exception ex)
                {
                    GrowlHelper.Error(string.Format(LangProvider.Instance.ShapeEditorViewModelLoadImageFailed, ex.Message));
                }
            }
        }

        private void LoadImageFromUrl(string url)
        {
            // An empty URL falls back to the embedded base64 image, or clears the preview when
            // there is none.
            if (string.IsNullOrWhiteSpace(url))
            {
                if (!string.IsNullOrWhiteSpace(LocalImageBase64))
                    LoadImageFromBase64(LocalImageBase64);
                else
                    DeviceImage = null;
                return;
            }

            try
            {
                // The download runs on a pool thread. Its result returns through the dispatcher,
                // where the bitmap is built and DeviceImage is assigned.
                Task.Run(() =>
                {
                    try
                    {
                        using (var wc = new System.Net.WebClient())
                        {
                            var data = wc.DownloadData(url);
                            // A download for a URL that has since been replaced is dropped.
                            System.Windows.Application.Current.Dispatcher.Invoke(() => { if (url == ImageUrl) LoadImageFromBytes(data); });
                        }
                    }
                    catch
                    {
                        System.Windows.Application.Current.Dispatcher.Invoke(() =>
                        {
                            // On failure the embedded image is shown only if the URL is still
                            // current. Otherwise the preview is left as it is.
                            if (url == ImageUrl && !string.IsNullOrWhiteSpace(LocalImageBase64))
                                LoadImageFromBase64(LocalImageBase64);
                        });
                    }
                });
            }
            catch
            {
            }
        }

        private void LoadImageFromBase64(string base64)
        {
            if (string.IsNullOrWhiteSpace(base64))
            {
                DeviceImage = null;
                return;
            }
            try
            {
                // Invalid base64 throws here, and the catch clears the preview.
                byte[] bytes = Convert.FromBase64String(base64);
                LoadImageFromBytes(bytes);
            }
            catch
            {
                DeviceImage = null;
            }
        }

        private void LoadImageFromBytes(byte[] bytes)
        {
            try
            {
                using (var ms = new MemoryStream(bytes))
                {
                    var bitmap = new BitmapImage();
                    bitmap.BeginInit();
                    // OnLoad decodes the whole stream during EndInit, so the MemoryStream can be
                    // disposed right after. Freeze makes the bitmap read-only so it can be used
                    // from other threads.
                    bitmap.CacheOption = BitmapCacheOption.OnLoad;
                    bitmap.StreamSource = ms;
                    bitmap.EndInit();
                    bitmap.Freeze();
                    DeviceImage = bitmap;
                }
            }
            catch
            {
                // Data that cannot be decoded clears the preview instead of throwing.
                DeviceImage = null;
            }
        }

        [RelayCommand]
        private void OnClose()
        {
            DialogHelper.CloseDialog();
        }
    }
}
