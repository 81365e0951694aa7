/*
 * Turns the connected device's configuration into models for channels, RGB device types, modes,
 * effect types and power timing, and translates these models to and from controller packets
 * through the device's WriteData and WriteDataForRead. The constructor subscribes to commit events
 * on channels, fans and PowerTime. Each commit triggers a write and read-back through a view model
 * resolved from the service provider when the commit happens. Read methods accept only replies
 * that echo the request before decoding fixed offsets. These offsets sit one position higher than
 * the matching offsets in the packets that WriteDeviceData builds. Release disposes the worker and
 * detaches the fan handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using BRIRILIO.Helper;
using BRIRILIO.Model.Controller.Entity;
using BRIRILIO.Model.Controller.View;
using BRIRILIO.Model.Controller.ViewObject;
using BRIRILIO.Pages.Controller.ViewModel;
using Microsoft.Extensions.DependencyInjection;

namespace BRIRILIO.Protocol.Controller
{
	/// <summary>
	///     BRIRILIO 设备 IOC 对象集合
	/// </summary>
	public class ControllerDeviceIocService
	{
		/// <summary>
		/// Kept so that the view-model properties below resolve on each access instead of in the
		/// constructor.
		/// </summary>
		private readonly IServiceProvider _serviceProvider;

		public ControllerDeviceIocService(IServiceProvider serviceProvider, ControllerBRIRILIODevice device, ControllerBackgroundWorker worker)
		{
			_serviceProvider = serviceProvider;
			Device = device;
			Worker = worker;

			// One model is created per configured entry, in configuration order.
			Channels = device.Info.Channels.Select(x => new ChannelModel(x.Index, x.Code)).ToArray();
			RGBDevices = device.Info.RGBDevices.Select(x => new RGBDeviceModel(x.TextKey, x.DeviceType, x.DeviceLedCount, x.DeviceWidth, x.DeviceHeight, x.IsStrimer, x.DefaultDeviceCount, x.ImagePath)).ToArray();
			Modes = device.Info.Modes.Select(x => new ModeModel(x.TextKey, x.Type)).ToArray();
			EffectTypes = device.Info.EffectTypes.Select(x => new EffectTypeModel(x.TextKey, x.ImagePath, x.Data, x.Disabled)).ToArray();

			foreach (ChannelModel item in Channels)
			{
				item.PropertyCommitted += OnChannelPropertyCommit;
			}
			foreach (Model.Controller.Fan.FanModel fan in Device.Fans)
			{
				fan.PropertyCommitted += OnFanPropertyCommit;
			}
			// PowerTime is set by its property initializer before this constructor body runs, so
			// it is non-null here.
			PowerTime.PropertyCommitted += OnPowerPropertyCommit;
		}

		/// <summary>
		///     设备
		/// </summary>
		public ControllerBRIRILIODevice Device { get; }

		/// <summary>
		///     后台任务
		/// </summary>
		public ControllerBackgroundWorker Worker { get; }

		/// <summary>
		/// The view models are registered as singletons in ControllerBRIRILIODevice.AddService, so
		/// every access returns the same instance.
		/// </summary>
		public StartupEffectViewModel StartupEffectViewModel => _serviceProvider.GetRequiredService<StartupEffectViewModel>();

		public PaintViewModel PaintViewModel => _serviceProvider.GetRequiredService<PaintViewModel>();

		public ModelEditViewModel ModelEditViewModel => _serviceProvider.GetRequiredService<ModelEditViewModel>();

		public ModeSwitchViewModel ModeSwitchViewModel => _serviceProvider.GetRequiredService<ModeSwitchViewModel>();

		public AboutDeviceViewModel AboutDeviceViewModel => _serviceProvider.GetRequiredService<AboutDeviceViewModel>();

		/// <summary>
		///     通道集合
		/// </summary>
		public ChannelModel[] Channels { get; }

		/// <summary>
		///     设备型号集合
		/// </summary>
		public RGBDeviceModel[] RGBDevices { get; }

		/// <summary>
		///     模式集合
		/// </summary>
		public ModeModel[] Modes { get; }

		/// <summary>
		///     灯效类型集合
		/// </summary>
		public EffectTypeModel[] EffectTypes { get; }

		/// <summary>
		///     休眠等待时间
		/// </summary>
		public PowerTimeModel PowerTime { get; } = new PowerTimeModel();

		/// <summary>
		///     休眠等待时间属性提交命令
		/// </summary>
		private void OnPowerPropertyCommit(object sender, EventArgs e)
		{
			// The call is synchronous, so the handler blocks until the view model finishes.
			StartupEffectViewModel.WriteThenReadWithLoading();
		}

		/// <summary>
		///     风扇属性提交命令
		/// </summary>
		private async void OnFanPropertyCommit(object sender, EventArgs e)
		{
			await ModeSwitchViewModel.WriteThenUpdateWithLoadingAsync();
		}

		/// <summary>
		///     通道属性提交命令
		/// </summary>
		private async void OnChannelPropertyCommit(object sender, EventArgs e)
		{
			if (sender is ChannelModel channel)
			{
				// The channel is written first, then read back, so the model reflects what the
				// device actually stored.
				await StartupEffectViewModel.WriteChannelDataLoadingAsync(channel, false);
				await StartupEffectViewModel.ReadAllDataLoadingAsync(channel);
			}
		}

		/// <summary>
		///     释放资源
		/// </summary>
		public void Release()
		{
			Worker.Dispose();
			// The fans belong to Device rather than to this service, so detaching stops later fan
			// commits from reaching this instance.
			foreach (Model.Controller.Fan.FanModel fan in Device.Fans)
			{
				fan.PropertyCommitted -= OnFanPropertyCommit;
			}
		}

		/// <summary>
		///     设置设备转向
		/// </summary>
		/// <param name="angle"></param>
		/// <param name="channel"></param>
		public bool WriteDeviceAngle(byte angle, ChannelModel channel)
		{
			// With no channel, the command targets 0x32 with index 0. With a channel, it targets
			// 0x31 with that channel's index. These are the same two targets that WriteDeviceData
			// uses.
			byte value1 = 0x32;
			byte value2 = 0;
			if (channel != null)
			{
				value1 = 0x31;
				value2 = channel.Index;
			}

			byte[] buffer = {
				0x00, 0x30, value1, 0xAB, value2,
				angle
			};

			// Write-only: no reply is awaited.
			return Device.WriteData(buffer);
		}

		/// <summary>
		///     读设备数据
		/// </summary>
		private void ReadDeviceData(byte[] receive, EffectSettingModel effect)
		{
			// Offsets are one higher than in WriteDeviceData's packet. For example, EffectByte is
			// written at 12 and read back at 13.
			effect.EffectByte = receive[13];
			effect.EffectWidth = receive[14];
			effect.EffectSpeed = receive[15];
			effect.RainbowStyle = receive[16];
			effect.Brightness = receive[21];
			effect.HueG = receive[22];
			effect.HueR = receive[23];
			effect.HueB = receive[24];
			// Colors travel in G, R, B order: color1 has G at 25, R at 26 and B at 27, so FromRgb
			// takes 26, 25, 27.
			effect.Color1 = Color.FromRgb(receive[26], receive[25], receive[27]);
			effect.Color2 = Color.FromRgb(receive[29], receive[28], receive[30]);
			effect.Color3 = Color.FromRgb(receive[32], receive[31], receive[33]);
			effect.Color4 = Color.FromRgb(receive[35], receive[34], receive[36]);
			effect.RainbowGradient = receive[41].ByteToBool();
			effect.LinkRGB = receive[42].ByteToBool();
			effect.RandomColor = receive[43].ByteToBool();
			byte powerOn = receive[44];
			byte powerTimeHigh = receive[45];
			byte powerTimeLow = receive[46];
			ushort powerTime = HexHelper.MergeByte(powerTimeHigh, powerTimeLow);
			// The power settings land in the shared PowerTime rather than in the effect, so each
			// read overwrites them. An unknown power-on byte yields null.
			PowerTime.PowerOnWithoutUpdate = DeviceInfo.PowerEffects.FirstOrDefault(x => x.Type == powerOn);
			PowerTime.PowerTimeWithoutUpdate = powerTime;
		}

		/// <summary>
		///     写入设备数据
		/// </summary>
		public bool WriteDeviceData(ChannelModel channel, EffectSettingModel effect)
		{
			try
			{
				// A supplied effect selects the quick-setting target 0x32. A null effect selects
				// the channel target 0x31 and uses channel.Effect. Either way, channel supplies
				// the index, geometry and test font.
				byte deviceIndex = 0x32;
				if (effect == null)
				{
					deviceIndex = 0x31;
					effect = channel.Effect;
				}

				Color color1 = effect.Color1;
				Color color2 = effect.Color2;
				Color color3 = effect.Color3;
				Color color4 = effect.Color4;
				byte mirrorY = channel.MirrorY.BoolToByte();
				byte rainbowGradient = effect.RainbowGradient.BoolToByte();
				byte linkRGB = effect.LinkRGB.BoolToByte();
				byte randomColor = effect.RandomColor.BoolToByte();
				byte deviceType = channel.Device.DeviceType;
				byte deviceCount = channel.DeviceCount;
				byte testFont = channel.TestFont.Type;
				byte ledCountHigh = 0;
				byte ledCountLow = 0;
				byte deviceWidthHigh = 0;
				byte deviceWidthLow = 0;
				byte deviceHeight = 0;
				// Type 0 uses height 1 and caps the LED count at 400, sending the capped count as
				// the width too. A LedCount of 520 becomes 400, so both pairs are 0x01 0x90.
				if (channel.Device.DeviceType == 0)
				{
					deviceHeight = 0x01;
					ushort ledCount = Math.Min((ushort)400, channel.LedCount);
					ledCount.DivideByte(out ledCountHigh, out ledCountLow);
					ledCount.DivideByte(out deviceWidthHigh, out deviceWidthLow);
				}
				else
				{
					// Other types take their geometry from the selected RGB device model, not from
					// the channel.
					deviceHeight = channel.Device.DeviceHeight;
					ushort ledCount = channel.Device.DeviceLedCount;
					ushort width = channel.Device.DeviceWidth;
					ledCount.DivideByte(out ledCountHigh, out ledCountLow);
					width.DivideByte(out deviceWidthHigh, out deviceWidthLow);
				}
				// Every write carries the shared power settings. A null PowerOn throws, is caught,
				// and makes the method return false.
				ushort powerTime = PowerTime.PowerTime;
				byte powerOn = PowerTime.PowerOn.Type;
				powerTime.DivideByte(out byte powerTimeHigh, out byte powerTimeLow);

				// 46 bytes, with zeros at 36 and 38. Any exception while building the packet, such
				// as a null channel.Device or TestFont, ends in false.
				byte[] buffer = {
					0x00, 0x30, deviceIndex, 0xAA, channel.Index,
					deviceType, deviceCount, ledCountHigh, ledCountLow, deviceWidthHigh,
					deviceWidthLow, deviceHeight, effect.EffectByte, effect.EffectWidth, effect.EffectSpeed,
					effect.RainbowStyle, channel.DeviceAngle, channel.DeviceX, channel.DeviceY, channel.DeviceMultiple,
					effect.Brightness, effect.HueG, effect.HueR, effect.HueB, color1.G,
					color1.R, color1.B, color2.G, color2.R, color2.B,
					color3.G, color3.R, color3.B, color4.G, color4.R,
					color4.B, 0x00, testFont, 0x00, mirrorY,
					rainbowGradient, linkRGB, randomColor, powerOn, powerTimeHigh,
					powerTimeLow
				};

				return Device.WriteData(buffer);
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		///     读快速设置设备数据
		/// </summary>
		public bool ReadFastSettingDeviceData(EffectSettingModel fastEffect)
		{
			// The reply must echo 0x30 0x32 0xAA with index 0 at byte 5.
			byte[] buffer = {
				0x00, 0x30, 0x35, 0x32, 0x00
			};

			if (Device.WriteDataForRead(buffer, out byte[] receive, ReceiveOK))
			{
				ReadDeviceData(receive, fastEffect);
				return true;
			}

			return false;

			bool ReceiveOK(byte[] callback)
			{
				return callback[2] == 0x30 && callback[3] == 0x32 && callback[4] == 0xAA && callback[5] == 0x00;
			}
		}

		/// <summary>
		///     读通道数据
		/// </summary>
		public bool ReadChannelData(ChannelModel channel)
		{
			// Requests one channel's settings. The reply must echo 0x31 0xAA and the same channel
			// index.
			byte[] buffer = {
				0x00, 0x30, 0x35, 0x31, channel.Index
			};

			if (Device.WriteDataForRead(buffer, out byte[] receive, ReceiveOK))
			{
				ReadDeviceData(receive, channel.Effect);
				byte device_type = receive[6];
				byte deviceCount = receive[7];
				byte deviceLedCountHigh = receive[8];
				byte deviceLedCountLow = receive[9];
				byte testFont = receive[38];
				ushort ledCount = HexHelper.MergeByte(deviceLedCountHigh, deviceLedCountLow);
				channel.LedCount = ledCount;
				// Becomes null when the reported type is not among RGBDevices. A later
				// WriteDeviceData then fails through its catch.
				channel.Device = RGBDevices.FirstOrDefault(x => x.DeviceType == device_type);
				channel.DeviceCountWithoutUpdate = deviceCount;
				channel.TestFontWithoutUpdate = DeviceInfo.TestFonts.FirstOrDefault(x => x.Type == testFont);
				byte deviceWidthHigh = receive[10];
				byte deviceWidthLow = receive[11];
				ushort deviceWidth = HexHelper.MergeByte(deviceWidthHigh, deviceWidthLow);
				byte deviceHeight = receive[12];
				byte deviceAngle = receive[17];
				byte testDeviceX = receive[18];
				byte testDeviceY = receive[19];
				byte deviceMultiple = receive[20];
				bool mirrorY = receive[40].ByteToBool();
				channel.DeviceWidth = deviceWidth;
				channel.DeviceHeight = deviceHeight;
				channel.DeviceAngle = deviceAngle;
				channel.DeviceMultiple = deviceMultiple;
				channel.DeviceXWithoutUpdate = testDeviceX;
				channel.DeviceYWithoutUpdate = testDeviceY;
				channel.MirrorYWithoutUpdate = mirrorY;
				channel.RaiseAllPropertyChanged();
				return true;
			}
			else
			{
				return false;
			}

			bool ReceiveOK(byte[] callback) => callback[2] == 0x30 && callback[3] == 0x31 && callback[4] == 0xAA && callback[5] == channel.Index;
		}

		/// <summary>
		///     读设备型号数据
		/// </summary>
		public bool ReadModelData(RGBDeviceModel model)
		{
			// The device type is offset by 24 in the index slot, so type 3 requests 27. The reply
			// is checked only by its byte 6 matching the type.
			byte deviceTypeCode = (byte)(model.DeviceType + 24);
			byte[] buffer = {
				0x00, 0x30, 0x35, 0x31, deviceTypeCode
			};

			if (Device.WriteDataForRead(buffer, out byte[] receive, ReceiveOK))
			{
				byte deviceLedCountHigh = receive[8];
				byte deviceLedCountLow = receive[9];
				ushort deviceLedCount = HexHelper.MergeByte(deviceLedCountHigh, deviceLedCountLow);
				byte deviceWidthHigh = receive[10];
				byte deviceWidthLow = receive[11];
				ushort deviceWidth = HexHelper.MergeByte(deviceWidthHigh, deviceWidthLow);
				byte deviceHeight = receive[12];
				model.DeviceLedCount = deviceLedCount;
				model.DeviceWidth = deviceWidth;
				model.DeviceHeight = deviceHeight;
				return true;
			}
			return false;

			bool ReceiveOK(byte[] callback) => callback[6] == model.DeviceType;
		}

		/// <summary>
		///     写设备型号数据
		/// </summary>
		public bool WriteModelData(RGBDeviceModel rgb, Point[] points, ushort ledCount, ushort width, ushort height)
		{
			// 每包 26 个点
			int packetCount = (ledCount + 25) / 26;
			// The packet count is the ceiling of ledCount over 26. For example, 60 LEDs give (60 +
			// 25) / 26 = 3 packets, holding 26, 26 and 8 points. Zero LEDs send nothing and return
			// true.
			ledCount.DivideByte(out byte ledCountHigh, out byte ledCountLow);
			width.DivideByte(out byte widthHigh, out byte widthLow);
			height.DivideByte(out byte heightHigh, out byte heightLow);

			// 写点位坐标 (26个点分多个包发送)
			try
			{
				for (byte packetIndex = 0; packetIndex < packetCount; packetIndex++)
				{
					// Only the final packet carries 1.
					byte last = (packetIndex == packetCount - 1).BoolToByte();
					List<byte> bufferList = new List<byte>(13)
					{
						0x00, 0x30, 0x37, rgb.DeviceType, 0x01,
						ledCountHigh, ledCountLow, widthHigh, widthLow, heightHigh,
						heightLow, packetIndex, last
					};
					// Each packet takes the next 26 points. If points is shorter than ledCount,
					// later packets carry fewer points or none.
					foreach (Point point in points.Skip(packetIndex * 26).Take(26))
					{
						// Each point becomes one X byte and one Y byte, cast from double.
						bufferList.Add((byte)point.X);
						bufferList.Add((byte)point.Y);
					}
					// Stops at the first failed packet; packets already sent are not undone.
					if (!Device.WriteData(bufferList.ToArray()))
					{
						return false;
					}
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		///     写入测试字体数据
		/// </summary>
		/// <param name="mode">测试字体模式。</param>
		/// <param name="datas">写入的字体显示数据。</param>
		public bool WriteTestFontData(ModeModel mode, bool[][] datas)
		{
			try
			{
				// One packet is sent per row of datas. An empty array sends nothing and returns
				// true.
				for (byte packetIndex = 0; packetIndex < datas.Length; packetIndex++)
				{
					byte last = (packetIndex == datas.Length - 1).BoolToByte();
					List<byte> bufferList = new List<byte>(7)
					{
						0x00, 0x30, 0x37, 0x31, mode.Type,
						packetIndex, last
					};
					bool[] data = datas[packetIndex];
					BitArray bitVal = new BitArray(data);
					byte[] buffer = new byte[8];
					// Up to 64 flags are packed most-significant-bit first into 8 bytes. Flag 0
					// sets 0x80 in byte 0, and flag 9 sets 0x40 in byte 1. Flags past 64 are
					// dropped, and short rows leave the rest zero.
					int length = data.Length > 64 ? 64 : data.Length;
					for (int i = 0; i < length; i++)
					{
						int index = i / 8;
						int offset = 7 - i % 8;
						if (bitVal[i])
						{
							buffer[index] |= (byte)(1 << offset);
						}
					}
					bufferList.AddRange(buffer);

					if (!Device.WriteData(bufferList.ToArray()))
					{
						return false;
					}
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		///     读取 4 点渐变颜色
		/// </summary>
		/// <param name="colorNodes">颜色结果集。</param>
		/// <returns>读取结果。</returns>
		public bool ReadGradientColors(out RainbowColorNodeModel[] colorNodes)
		{
			colorNodes = null;
			byte[] buffer = {
				0x00, 0x30, 0x35, 0x64
			};

			// 读4点渐变
			if (Device.WriteDataForRead(buffer, out byte[] receive, ReceiveOK))
			{
				try
				{
					// Byte 5 gives the node count, and each node takes 4 bytes from offset 6:
					// offset, R, G, B. A count of 2 reads bytes 6 to 9 and 10 to 13. A short reply
					// throws and returns false.
					colorNodes = Enumerable.Range(0, receive[5])
						.Select(x =>
						{
							int index = x * 4 + 6;
							byte offset = receive[index];
							byte r = receive[index + 1];
							byte g = receive[index + 2];
							byte b = receive[index + 3];
							return new RainbowColorNodeModel(Color.FromRgb(r, g, b), offset);
						}).ToArray();
					return true;
				}
				catch
				{
					return false;
				}
			}
			else
			{
				return false;
			}

			bool ReceiveOK(byte[] callback) => callback[2] == 0x30 && callback[3] == 0x35 && callback[4] == 0x64;
		}

		/// <summary>
		///     写入渐变颜色
		/// </summary>
		/// <param name="colorNodes">颜色节点集合。</param>
		public bool WriteGradientColors(RainbowColorNodeModel[] colorNodes)
		{
			List<byte> sendBuffer = new List<byte>(5)
			{
				0x00, 0x30, 0x35, 0x65, 0x00
			};

			// 写4点渐变
			try
			{
				// Byte 4 is patched with the node count after the loop. Nodes are packed as
				// offset, R, G, B, the layout ReadGradientColors decodes.
				byte count = 0;
				foreach (RainbowColorNodeModel node in colorNodes)
				{
					count++;
					sendBuffer.Add(node.Offset);
					sendBuffer.Add(node.Color.R);
					sendBuffer.Add(node.Color.G);
					sendBuffer.Add(node.Color.B);
				}
				sendBuffer[4] = count;

				// Any reply counts as success, because nothing is verified.
				return Device.WriteDataForRead(sendBuffer.ToArray(), out byte[] _);
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		///     保存设备数据
		/// </summary>
		public bool Save()
		{
			byte[] buffer = {
				0x00, 0x30, 0x34, 0xF0
			};

			// Write-only; success means only that the write did not throw.
			return Device.WriteData(buffer);
		}
	}
}
