/*
 * Pushes fan speed percentages to a controller each time a MonitorUpdateMessage arrives. The
 * message handler runs UpdateDevice on a thread-pool task and drops messages while an earlier
 * update is still running. UpdateDevice reads fan data from the device. For each fan in a
 * temperature mode it interpolates a percentage from the matching curve in DeviceInfo.FanCurves,
 * using that curve's sensor reading. The result goes out as one report, a six-byte header followed
 * by three bytes per fan. Dispose unregisters the handler from the messenger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;
using BRIRILIO.Message;
using BRIRILIO.Model.Controller.Fan;
using Serilog;

namespace BRIRILIO.Protocol.Controller
{
    public class ControllerAsyncFanUpdater
    {
        private readonly ControllerBRIRILIODevice _device;
        /// <summary>
        /// Set when an update task starts and cleared in its finally block, so messages that arrive
        /// meanwhile are ignored rather than queued.
        /// </summary>
        private bool _isTaskRunning;

        public ControllerAsyncFanUpdater(ControllerBRIRILIODevice device)
        {
            _device = device;

            WeakReferenceMessenger.Default.Register<MonitorUpdateMessage>(this, OnMonitorUpdateMessage);
        }

        public void Dispose()
        {
            WeakReferenceMessenger.Default.Unregister<MonitorUpdateMessage>(this);
        }

        private void OnMonitorUpdateMessage(object recipient, MonitorUpdateMessage monitorUpdateMessage)
        {
            if (_isTaskRunning)
            {
                return;
            }
            _isTaskRunning = true;

            Task.Run(() =>
            {
                try
                {
                    UpdateDevice();
                }
                catch (Exception e)
                {
                    Log.Error(e, "[Controller] FanUpdater.");
                }
                finally
                {
                    _isTaskRunning = false;
                }

            });
        }

        public void UpdateDevice()
        {
            if (_device.Fans.Length == 0)
            {
                return;
            }

            // Fan info.
            var writeList = new List<byte>(6)
            {
                /*Report Id, Please don't modified!!*/ 0, 48, 51, 153, /*Reversed*/ 0,0
            };

            // When the read fails no fan entries are appended, but the six-byte header is still
            // written below.
            if (_device.ReadFansData(out byte _))
            {
                foreach (var fanDevice in _device.Fans)
                {
                    byte percent = 0;

                    var fanStatic = fanDevice.FanStatic;
                    if (fanStatic != null)
                    {
                        byte type = fanStatic.Type;
                        // Temperature modes: fan would follow the curve of sly.
                        if (type >= 2 && type <= 5)
                        {
                            // Types 2 to 5 map to curves 0 to 3; any other type, or a null
                            // FanStatic, leaves the fan at 0 percent.
                            int sly = type - 2;

                            percent = ClampPercent(CalcTempPercent(DeviceInfo.FanCurves[sly]));
                        }
                    }

                    // Each fan adds three bytes with the percentage last, so two fans give a
                    // 12-byte report.
                    writeList.Add(0);
                    writeList.Add(0);
                    writeList.Add(percent);
                }
            }
            var data = writeList.ToArray();
            _device.WriteDataForRead(data, out byte[] _);
            return;
        }

        /// <summary>
        /// A byte can't go below 0, so only the upper bound acts: a curve point above 100 is sent
        /// as 100.
        /// </summary>
        private static byte ClampPercent(byte percent) => Math.Max((byte)0, Math.Min((byte)100, percent));

        private static byte CalcTempPercent(FanCurveModel fanCurve)
        {
            if (fanCurve.Sensor == null || fanCurve.Points == null)
            {
                // A curve without a sensor or without points yields 0 percent.
                return 0;
            }

            float curvePoint = fanCurve.Sensor.Value;
            // We just choose easy and low-level way to calculate it as fan curve we made actually has at most eleven points, it doesn't bother.
            var lastPoint = fanCurve.Points.Last();
            if (curvePoint >= lastPoint.Temp)
            {
                return lastPoint.Percent;
            }

            var firstPoint = fanCurve.Points.First();
            if (curvePoint <= firstPoint.Temp)
            {
                return firstPoint.Percent;
            }

            // Walks from the top pair downward to the first segment whose lower end lies below the
            // reading, then interpolates linearly. With points (30,20), (50,40), (70,80) and a
            // reading of 60, the slope is (40−80)/(50−70) = 2 and the offset is 80 − 70·2 = −60,
            // giving 60·2 − 60 = 60. The cast to byte truncates any fraction.
            for (int i = fanCurve.Points.Length - 1; i > 0; i--)
            {
                var point = fanCurve.Points[i];
                if (curvePoint == point.Temp)
                {
                    return point.Percent;
                }
                var lastClosestPoint = fanCurve.Points[i - 1];
                if (curvePoint > lastClosestPoint.Temp)
                {
                    int deltaTemp = lastClosestPoint.Temp - point.Temp;
                    float slope = (float)(lastClosestPoint.Percent - point.Percent) / deltaTemp;
                    float offset = point.Percent - point.Temp * slope;

                    return (byte)(curvePoint * slope + offset);
                }
            }

            return 0;
        }
    }
}
