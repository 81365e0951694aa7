/*
 * Wraps an open HID stream to a fan and lighting controller and exchanges request and response
 * packets with it. The constructor creates one fan model per reported fan, numbered from 1, and an
 * updater bound to this instance. WriteData and WriteDataForRead share a single lock.
 * WriteDataForRead writes a packet, reads a reply and retries until a verify delegate accepts it.
 * ReadFansData and WriteFansData build on it to decode and encode fan state. AddService registers
 * this same instance, its services and its views and view models as singletons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BRIRILIO.Helper;
using BRIRILIO.Model.Controller.Fan;
using BRIRILIO.Model.Controller.ViewObject;
using BRIRILIO.Pages.Controller;
using BRIRILIO.Pages.Controller.ViewModel;
using HidSharp;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using BRIRILIO.Protocol.Interface;

namespace BRIRILIO.Protocol.Controller
{
	/// <summary>
	///     BRIRILIO Controller 协议设备
	/// </summary>
	public class ControllerBRIRILIODevice : IDeviceConnection
	{
		/// <summary>
		/// Held for the whole write-then-read cycle, so a reply cannot be consumed by a packet sent
		/// from another thread.
		/// </summary>
		private readonly object _streamLock = new object();

		public ControllerBRIRILIODevice(ControllerDeviceInfo info, Version version, HidStream stream, int fanCount, string actualDeviceName)
		{
			Info = info;
			Version = version;
			Stream = stream;
			ActualDeviceName = actualDeviceName;
			// Fan numbers start at 1, so fanCount 3 gives fans 1, 2 and 3. Array slot i holds fan
			// i + 1, which is the mapping ReadFansData uses.
			Fans = Enumerable.Range(1, fanCount).Select(x => new FanModel(x, 0, null)).ToArray();
			Updater = new ControllerAsyncFanUpdater(this);
		}

		/// <summary>
		///     关闭事件
		/// </summary>
		public event EventHandler Closed;

		/// <summary>
		///     设备名称
		/// </summary>
		public string DeviceName => ActualDeviceName ?? Info.DeviceName;

		/// <summary>
		///     原始设备名称（从配置文件读取的名称）
		/// </summary>
		public string OriginalDeviceName => Info.DeviceName;

		/// <summary>
		///     设备图片路径
		/// </summary>
		public string ImagePath => Info.ImagePath;

		/// <summary>
		///     设备信息
		/// </summary>
		public ControllerDeviceInfo Info { get; }

		/// <summary>
		///     固件版本
		/// </summary>
		public Version Version { get; }

		/// <summary>
		///     数据流
		/// </summary>
		public HidStream Stream { get; }

		/// <summary>
		///     风扇数据
		/// </summary>
		public FanModel[] Fans { get; }

		/// <summary>
		///     风扇更新器
		/// </summary>
		public ControllerAsyncFanUpdater Updater { get; }

		/// <summary>
		///     实际设备名称
		/// </summary>
		public string ActualDeviceName { get; }

		/// <summary>
		///     关闭数据流
		/// </summary>
		public void Close()
		{
			// The updater holds this device, so it is disposed before the stream it writes to.
			// Closed is raised last.
			Updater.Dispose();
			Stream.Dispose();
			Closed?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		///     发送数据流并等待接收
		/// </summary>
		public bool WriteDataForRead(byte[] buffer, out byte[] receive, Func<byte[], bool> verify = null, int retry = 3)
		{
			// If every attempt fails verification, receive keeps the last reply but the method
			// returns false. With retry 0 or less, no packet is sent.
			receive = null;
			try
			{
				lock (_streamLock)
				{
					for (int i = 0; i < retry; i++)
					{
						Stream.Write(buffer);
						// 接收数据
						receive = Stream.Read();
						// With no verify delegate, the first reply is accepted.
						if (verify == null || verify(receive))
						{
							return true;
						}
					}
				}
			}
			catch { }
			// Reached when all retries are rejected, or when any exception is swallowed, including
			// one thrown by verify.
			return false;
		}

		/// <summary>
		///     发送数据流
		/// </summary>
		public bool WriteData(byte[] buffer)
		{
			try
			{
				lock (_streamLock)
				{
					Stream.Write(buffer);
				}
				// Success here means only that the write did not throw; no reply is read.
				return true;
			}
			catch { }
			return false;
		}

		public void AddService(IServiceCollection descriptors, out Type defaultPageType)
		{
			// 默认界面类型
			defaultPageType = typeof(DeviceMenuView);

			// 设备核心
			descriptors.AddSingleton(this);
			// Registering the instance itself lets ControllerDeviceIocService and other singletons
			// receive this exact device object.
			descriptors.AddSingleton<ControllerDeviceIocService>();
			descriptors.AddSingleton<ControllerBackgroundWorker>();

			// 菜单界面
			descriptors.AddSingleton<DeviceMenuView>();
			descriptors.AddSingleton<DeviceMenuViewModel>();

			// 启动模式
			descriptors.AddSingleton<StartupEffectView>();
			descriptors.AddSingleton<StartupEffectViewModel>();

			// 通道设置
			descriptors.AddSingleton<StartupChannelView>();
			descriptors.AddSingleton<StartupChannelViewModel>();

			// 绘制通道
			descriptors.AddSingleton<PaintView>();
			descriptors.AddSingleton<PaintViewModel>();

			// 跨模切换
			descriptors.AddSingleton<ModelEditView>();
			descriptors.AddSingleton<ModelEditViewModel>();

			// 切换模式
			descriptors.AddSingleton<ModeSwitchView>();
			descriptors.AddSingleton<ModeSwitchViewModel>();

			// 关于设备
			descriptors.AddSingleton<AboutDeviceView>();
			descriptors.AddSingleton<AboutDeviceViewModel>();
		}

		/// <summary>
		///     读风扇数据
		/// </summary>
		public bool ReadFansData(out byte modeType)
		{
			modeType = 0x00;
			byte[] buffer = {
				0x00, 0x30, 0x33, 0xEE
			};

			// The reply must echo the command bytes 0x30 0x33 0xEE at offsets 2 to 4.
			if (WriteDataForRead(buffer, out byte[] receive, ReceiveOK))
			{
				// Byte 5 holds the mode and byte 6 the fan count. Five bytes per fan follow from
				// offset 7, so fan 1 occupies 7 to 11 and fan 2 occupies 12 to 16.
				modeType = receive[5];
				try
				{
					for (int i = 0; i < receive[6]; i++)
					{
						int index = 7 + i * 5;
						byte fanMode = receive[index];
						byte fanStatic = receive[index + 1];
						byte fanValue = receive[index + 2];
						byte fanSpeedHigh = receive[index + 3];
						byte fanSpeedLow = receive[index + 4];
						ushort fanSpeed = HexHelper.MergeByte(fanSpeedHigh, fanSpeedLow);
						// If byte 6 exceeds Fans.Length, the index error is logged and false is
						// returned, but fans already decoded keep their new values.
						FanModel fan = Fans[i];
						fan.FanValueWithoutUpdate = fanValue;
						// Yields null when no known static type matches the byte.
						fan.FanStaticWithoutUpdate = DeviceInfo.FanStatics.FirstOrDefault(x => x.Type == fanStatic);
						// 风扇转速只作显示
						if (fanSpeed > 100)
						{
							fan.FanSpeed = $"{fanSpeed} RPM";
						}
						else
						{
							fan.FanSpeed = $"{fanSpeed} %";
						}
					}
					return true;
				}
				catch (Exception ex)
				{
					Log.Error(ex, "[Controller] Read Fans.");
				}
			}
			return false;

			bool ReceiveOK(byte[] callback) => callback[2] == 0x30 && callback[3] == 0x33 && callback[4] == 0xEE;
		}

		/// <summary>
		///     写入风扇数据
		/// </summary>
		public bool WriteFansData(byte type)
		{
			// A six-byte header whose byte 4 is the type, followed by three bytes per fan: a zero
			// placeholder, the static type and the value. Two fans give a 12-byte packet.
			List<byte> buffer = new List<byte>(6)
			{
				0x00, 0x30, 0x33, 0xF0, type, 0x00
			};
			foreach (FanModel fan in Fans)
			{
				// 写入占位用
				buffer.Add(0x00);

				buffer.Add(fan.FanStatic.Type);
				buffer.Add(fan.FanValue);
			}
			byte[] sendBuffer = buffer.ToArray();

			// Any reply counts as success, because no verify delegate is passed.
			return WriteDataForRead(sendBuffer, out byte[] _);
		}
	}
}
