using System;
using System.Collections.ObjectModel;
using System.Windows.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using BRIRILIO.Model.Controller.Entity;
using BRIRILIO.Pages.Controller.ViewModel;

namespace BRIRILIO.Model.Controller.ViewObject
{
    public partial class ChannelModel : ObservableObject
    {
        private byte deviceCount;

        private ModeModel testFont;

        private byte deviceX;

        private byte deviceY;

        private bool mirrorY;

        /// <summary>
        /// 渐变时的颜色
        /// </summary>
        [ObservableProperty] private Color breatheColor;

        /// <summary>
        /// 设备类型
        /// </summary>
        [ObservableProperty] private RGBDeviceModel device;

        /// <summary>
        /// 每组数量
        /// </summary>
        [NotifyPropertyChangedFor(nameof(TotalLedCountDisplay))] [ObservableProperty] private ushort ledCount;

        /// <summary>
        /// 索引
        /// </summary>
        private readonly byte index;

        /// <summary>
        /// 代号
        /// </summary>
        private readonly string code;

        /// <summary>
        /// 角度
        /// </summary>
        [NotifyPropertyChangedFor(nameof(ActualDeviceAngle))] [ObservableProperty] private byte deviceAngle;

        /// <summary>
        /// 倍数
        /// </summary>
        [NotifyPropertyChangedFor(nameof(ActualDeviceMultiple))]
        [NotifyPropertyChangedFor(nameof(ActualDeviceWidth))]
        [NotifyPropertyChangedFor(nameof(ActualDeviceHeight))]
        [ObservableProperty] private byte deviceMultiple;

        /// <summary>
        /// 总宽
        /// </summary>
        [NotifyPropertyChangedFor(nameof(ActualDeviceWidth))]
        [ObservableProperty] private ushort deviceWidth;

        /// <summary>
        /// 总高
        /// </summary>
        [NotifyPropertyChangedFor(nameof(ActualDeviceHeight))]
        [ObservableProperty] private byte deviceHeight;

        /// <summary>
        /// Gets the effect.
        /// </summary>
        /// <value>
        /// The effect.
        /// </value>
        public EffectSettingModel Effect
        {
            get;
        }

        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <value>
        /// The index.
        /// </value>
        public byte Index => index;

        /// <summary>
        /// Gets the code.
        /// </summary>
        /// <value>
        /// The code.
        /// </value>
        public string Code => code;

        /// <summary>
        /// Gets the led points transformed.
        /// </summary>
        /// <value>
        /// The led points transformed.
        /// </value>
        public ObservableCollection<LedPointModel> LedPointsTransformed { get; }

        /// <summary>
        /// 初始化模型
        /// </summary>
        /// <param name="index"></param>
        /// <param name="code"></param>
        public ChannelModel(byte index, string code)
        {
            // Effect and LedPointsTransformed are created once here and never replaced.
            this.index = index;
            this.code = code;
            Effect = new();
            LedPointsTransformed = new();
        }

        /// <summary>
        /// 总个数显示
        /// </summary>
        /// <value>
        /// The total led count display.
        /// </value>
        public string TotalLedCountDisplay => (DeviceCount * LedCount).ToString();

        /// <summary>
        /// Gets or sets the device count.
        /// </summary>
        /// <value>
        /// The device count.
        /// </value>
        public byte DeviceCount
        {
            get => deviceCount;

            set
            {
                DeviceCountWithoutUpdate = value;

                CommitEdit();
            }
        }

        /// <summary>
        /// Gets or sets the test font.
        /// </summary>
        /// <value>
        /// The test font.
        /// </value>
        public ModeModel TestFont
        {
            get => testFont;

            set
            {
                TestFontWithoutUpdate = value;

                CommitEdit();
            }
        }

        /// <summary>
        /// Gets or sets the brightness.
        /// </summary>
        /// <value>
        /// The brightness.
        /// </value>
        public byte Brightness
        {
            get => Effect.Brightness;

            set
            {
                // Brightness is clamped to the range 5 to 100 before it is stored.
                if (value < 5)
                {
                    Effect.Brightness = 5;
                }
                else if (value > 100)
                {
                    Effect.Brightness = 100;
                }
                else
                {
                    Effect.Brightness = value;
                }

                CommitEdit();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [link rgb].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [link rgb]; otherwise, <c>false</c>.
        /// </value>
        public bool LinkRGB
        {
            get => Effect.LinkRGB;

            set
            {
                Effect.LinkRGB = value;

                CommitEdit();
            }
        }

        /// <summary>
        /// Gets or sets the device x.
        /// </summary>
        /// <value>
        /// The device x.
        /// </value>
        public byte DeviceX
        {
            get => deviceX;

            set
            {
                DeviceXWithoutUpdate = value;

                CommitEdit();
            }
        }

        /// <summary>
        /// Gets or sets the device y.
        /// </summary>
        /// <value>
        /// The device y.
        /// </value>
        public byte DeviceY
        {
            get => deviceY;

            set
            {
                DeviceYWithoutUpdate = value;

                CommitEdit();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [mirror y].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [mirror y]; otherwise, <c>false</c>.
        /// </value>
        public bool MirrorY
        {
            get => mirrorY;

            set
            {
                MirrorYWithoutUpdate = value;

                CommitEdit();
            }
        }

        /// <summary>
        /// DeviceAngle holds tens of degrees. Setting 275 stores 27 and reads back as 270.
        /// </summary>
        public int ActualDeviceAngle
        {
            get => DeviceAngle * 10;

            set
            {
                DeviceAngle = (byte)(value / 10);

                CommitEdit();
            }
        }

        /// <summary>
        /// Same conversion as ActualDeviceAngle but without raising PropertyCommitted.
        /// </summary>
        public int ActualDeviceAngleWithoutUpdate
        {
            get => DeviceAngle * 10;

            set
            {
                DeviceAngle = (byte)(value / 10);
                OnPropertyChanged(nameof(ActualDeviceAngle));
                OnPropertyChanged(nameof(ActualDeviceAngleWithoutUpdate));
            }
        }

        /// <summary>
        /// DeviceMultiple holds tenths. Setting 1.25 stores 12 and reads back as 1.2. Values of
        /// 25.6 and above do not fit in the byte.
        /// </summary>
        public double ActualDeviceMultiple
        {
            get => DeviceMultiple / 10d;

            set
            {
                DeviceMultiple = (byte)(value * 10);

                CommitEdit();
            }
        }

        public double ActualDeviceMultipleWithoutUpdate
        {
            get => DeviceMultiple / 10d;

            set
            {
                DeviceMultiple = (byte)(value * 10);
                OnPropertyChanged(nameof(ActualDeviceMultiple));
                OnPropertyChanged(nameof(ActualDeviceMultipleWithoutUpdate));
                OnPropertyChanged(nameof(ActualDeviceWidth));
                OnPropertyChanged(nameof(ActualDeviceHeight));
            }
        }

        /// <summary>
        /// Equal to (DeviceWidth + 1) * DeviceCount * multiple. For example, width 9, count 2 and
        /// multiple 1.5 give 30.
        /// </summary>
        public double ActualDeviceWidth
        {
            get => (DeviceWidth + 1) * DeviceCount * ActualDeviceMultiple;

            set
            {
                // The width is only solved back into a multiple when DeviceWidth and DeviceCount
                // are both non-zero.
                if (DeviceWidth == 0 || DeviceCount == 0)
                {
                    return;
                }

                ActualDeviceMultiple = value / ((DeviceWidth + 1) * DeviceCount);
            }
        }

        public double ActualDeviceHeight
        {
            get
            {
                if (DeviceCount == 0)
                {
                    return 0;
                }

                // Unlike the width, the height does not scale with DeviceCount.
                return (DeviceHeight + 1) * ActualDeviceMultiple;
            }
            set
            {
                if (DeviceHeight == 0)
                {
                    return;
                }

                // For example, DeviceHeight 4 and a value of 10 give a multiple of 2.
                ActualDeviceMultiple = value / (DeviceHeight + 1);
            }
        }

        public byte DeviceXWithoutUpdate
        {
            set
            {
                deviceX = value;
                OnPropertyChanged(nameof(DeviceX));
            }
        }

        public byte DeviceYWithoutUpdate
        {
            set
            {
                deviceY = value;
                OnPropertyChanged(nameof(DeviceY));
            }
        }

        public bool MirrorYWithoutUpdate
        {
            set
            {
                mirrorY = value;
                OnPropertyChanged(nameof(MirrorY));
            }
        }

        /// <summary>
        /// These WithoutUpdate setters refresh the bindings but do not raise PropertyCommitted.
        /// </summary>
        public byte DeviceCountWithoutUpdate
        {
            set
            {
                deviceCount = value;
                OnPropertyChanged(nameof(DeviceCount));
                OnPropertyChanged(nameof(ActualDeviceWidth));
                OnPropertyChanged(nameof(ActualDeviceHeight));
                OnPropertyChanged(nameof(TotalLedCountDisplay));
            }
        }

        public ModeModel TestFontWithoutUpdate
        {
            set
            {
                testFont = value;
                OnPropertyChanged(nameof(TestFont));
            }
        }

        /// <summary>
        /// Occurs when [property committed].
        /// </summary>
        public event EventHandler PropertyCommitted;

        /// <summary>
        /// Commits the edit.
        /// </summary>
        public void CommitEdit()
        {
            PropertyCommitted?.Invoke(this, EventArgs.Empty);
        }


        /// <summary>
        /// Raises all property changed.
        /// </summary>
        public void RaiseAllPropertyChanged()
        {
            // An empty name tells bindings that every property has changed.
            OnPropertyChanged(string.Empty);
        }
    }
}
