/*
 * Opens LibreHardwareMonitor for CPU, GPU and storage, wraps every temperature sensor in a
 * SensorModel and hands that array to each fan curve. It then starts an endless background loop
 * that refreshes the hardware, updates the sensor values and broadcasts MonitorUpdateMessage. A
 * hardware failure is not fatal: Sensors becomes empty and the loop still runs. Each call to Run
 * starts another loop.
 */
using CommunityToolkit.Mvvm.Messaging;
using BRIRILIO.Message;
using BRIRILIO.Model;
using BRIRILIO.Protocol;
using LibreHardwareMonitor.Hardware;
using Serilog;
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace BRIRILIO.Services
{
    public class MonitorService
    {
        private readonly Visitor visitor = new();
        private readonly Computer computer = new()
        {
            IsCpuEnabled = true,
            IsGpuEnabled = true,
            IsStorageEnabled = true
        };

        /// <summary>
        /// Null until Run assigns it, and never null afterwards.
        /// </summary>
        public SensorModel[] Sensors { get; private set; }

        public void Run()
        {
            var stopwatch = Stopwatch.StartNew();
            try
            {
                // If Open takes longer than 10 seconds, Run throws and falls back to no sensors,
                // while the Open task keeps running.
                if (!Task.Run(computer.Open).Wait(TimeSpan.FromSeconds(10)))
                {
                    throw new TimeoutException("Computer Open Failed");
                }
                Sensors = computer.Hardware
                    .SelectMany(x => x.Sensors)
                    .Where(x => x.SensorType == SensorType.Temperature)
                    .Select(x => new SensorModel(x))
                    .ToArray();
            }
            catch (Exception e)
            {
                Log.Warning(e, "硬件初始化失败，将在无硬件监控的情况下继续运行");
                Sensors = Array.Empty<SensorModel>();
            }
            stopwatch.Stop();
            Log.Information("Time: {0}ms, Computer Hardware: {1}", stopwatch.ElapsedMilliseconds, Sensors.Length);

            foreach (var fanCurve in DeviceInfo.FanCurves)
            {
                fanCurve.Load(Sensors);
            }

            _ = Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    try
                    {
                        // A failed update is logged and the loop carries on to the sensor updates
                        // and the next tick.
                        computer.Accept(visitor);
                    }
                    catch (Exception e)
                    {
                        Log.Warning(e, "硬件数据更新失败");
                    }
                    foreach (var sensor in Sensors)
                    {
                        sensor.UpdateValue();
                    }
                    WeakReferenceMessenger.Default.Send<MonitorUpdateMessage>();
                    // The sleep follows the update work, so each cycle lasts one second plus the
                    // update time.
                    Thread.Sleep(1000);
                }
            }, TaskCreationOptions.LongRunning);
        }
    }
}
