/*
 * Runs the repeating device jobs behind channel highlighting, a level-bar rectangle and canvas
 * readback. Three job objects are built once per device and reused. Each Do or Start method first
 * sets properties on its job and then hands it to a schedule. The breathe and level-bar jobs share
 * MainSchedule, while the paint job has its own PaintSchedule. Each job exposes an Interval and an
 * Execute that writes a report to the device, and UI colors are changed only through the WPF
 * dispatcher.
 */
using BRIRILIO.Job;
using BRIRILIO.Job.Interface;
using BRIRILIO.Model.Controller.View;
using BRIRILIO.Model.Controller.ViewObject;
using BRIRILIO.Helper;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using static BRIRILIO.Protocol.Controller.ControllerBRIRILIODevice;
using System.Windows.Threading;

namespace BRIRILIO.Protocol.Controller
{
    public class ControllerBackgroundWorker
    {
        private readonly ISchedule MainSchedule;
        private readonly ISchedule PaintSchedule;

        private readonly BreatheJob breatheJob;
        private readonly LevelBarJob levelBarJob;
        private readonly PaintJob paintJob;

        public ControllerBackgroundWorker(ControllerBRIRILIODevice device)
        {
            MainSchedule = new SimpleSchedule();
            PaintSchedule = new SimpleSchedule();

            breatheJob = new BreatheJob(device);
            levelBarJob = new LevelBarJob(device);
            paintJob = new PaintJob(device);
        }

        public PaintBitmapModel PaintBitmap => paintJob.PaintBitmap;

        public void DoSearchJob(ChannelModel channel, SearchLEDModel searchLED)
        {
            // Clears the previous channel's highlight before the breathe job is pointed at this
            // one.
            ResetBreatheChannel(channel);

            breatheJob.BreatheChannel = channel;
            breatheJob.BreatheTimeoutTick = null;
            breatheJob.BreatheIndex = channel.Index;
            // No deadline is set here, so the job runs until exited. The search index travels in
            // every breathe report; the other breathe entry points reset it to 0, and
            // UpdateModelEditorSearchLEDIndex changes it while the job runs.
            breatheJob.SearchLEDIndex = searchLED.Index;

            MainSchedule.DoJob(breatheJob);
        }

        public void DoBreatheJobTimeout(ChannelModel channel, int timeout = 3000)
        {
            ResetBreatheChannel(channel);

            breatheJob.BreatheChannel = channel;
            // A timeout of 0 means no deadline. Otherwise the deadline is an absolute tick count:
            // at TickCount 10000 the default 3000 gives 13000, after which Execute ends the job.
            breatheJob.BreatheTimeoutTick = timeout == 0 ? (int?)null : Environment.TickCount + timeout;
            breatheJob.BreatheIndex = channel.Index;
            breatheJob.SearchLEDIndex = 0;

            MainSchedule.DoJob(breatheJob);
        }

        public void DoLevelBarJob(byte x, byte y, byte width, byte height)
        {
            levelBarJob.X1 = x;
            levelBarJob.Y1 = y;
            // The sum is computed as an int before clamping, so x = 200 with width = 100 gives 255
            // instead of wrapping to 44.
            levelBarJob.X2 = (byte)Math.Min(255, x + width);
            levelBarJob.Y2 = (byte)Math.Min(255, y + height);

            MainSchedule.DoJob(levelBarJob);
        }

        public void DoPaintJob(ChannelModel channel)
        {
            paintJob.PaintIndex = channel.Index;
            PaintSchedule.DoJob(paintJob);
        }

        public void StartModelEditorBreathe(ChannelModel channel)
        {
            ResetBreatheChannel(channel);
            breatheJob.BreatheChannel = channel;
            breatheJob.BreatheTimeoutTick = null;
            breatheJob.BreatheIndex = channel.Index;
            breatheJob.SearchLEDIndex = 0;
            MainSchedule.DoJob(breatheJob);
        }

        public void UpdateModelEditorSearchLEDIndex(ushort index)
        {
            // Only the index changes; it takes effect in the breathe job's next Execute.
            breatheJob.SearchLEDIndex = index;
        }

        public void ExitMain() => MainSchedule.ExitJob();

        public void ExitPaint() => PaintSchedule.ExitJob();

        public void ExitAll()
        {
            ExitMain();
            ExitPaint();
        }

        public void Dispose()
        {
            MainSchedule.Dispose();
            PaintSchedule.Dispose();
        }

        private void ResetBreatheChannel(ChannelModel newChannel)
        {
            var oldChannel = breatheJob.BreatheChannel;

            // Nothing happens on a first call or when the same channel is chosen again. The old
            // channel is captured in a local so the queued dispatcher action resets that channel
            // even after BreatheChannel has been reassigned.
            if (oldChannel != null && oldChannel != newChannel)
            {
                var channelToReset = oldChannel;
                Application.Current?.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    channelToReset.BreatheColor = System.Windows.Media.Colors.Transparent;
                }));
            }
        }

        #region Breathe
        /// <summary>
        /// Steps a brightness value down and up on a 30 ms interval, applies gamma, shows the
        /// result as a blue-green BreatheColor on the channel and sends it to the device with the
        /// channel and search LED index.
        /// </summary>
        private sealed class BreatheJob : IJob
        {
            private ControllerBRIRILIODevice jm;
            private const byte ColorInterval = 10;
            private int breatheStep;
            private bool ColorState;
            private byte G;
            private byte R;
            private byte B;

            public BreatheJob(ControllerBRIRILIODevice device)
            {
                jm = device;
                breatheStep = 255;
                ColorState = true;
            }

            public TimeSpan Interval => TimeSpan.FromMilliseconds(30);

            public int? BreatheTimeoutTick { get; set; }

            public byte BreatheIndex { get; set; }

            public ushort SearchLEDIndex { get; set; }

            public ChannelModel BreatheChannel { get; set; }

            /// <summary>
            /// The deadline is checked before stepping, so no report is sent on the tick that
            /// expires; the channel highlight is cleared and the job leaves its schedule.
            /// </summary>
            public void Execute(ISchedule schedule)
            {
                // Timeout Auto Exit.
                if (BreatheTimeoutTick != null && Environment.TickCount >= BreatheTimeoutTick)
                {
                    if (BreatheChannel != null)
                    {
                        Application.Current?.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            BreatheChannel.BreatheColor = System.Windows.Media.Colors.Transparent;
                        }));
                    }
                    
                    schedule.ExitJob();
                    return;
                }

                // Normal Logic
                if (ColorState)
                {
                    // breatheStep bounces between 15 and 255. Going down, 25 passes (25−10 is not
                    // below 10) and 15 flips; going up, 245 passes (245+10 is not above 255) and
                    // 255 flips. That is 24 steps each way, about 1.44 s per full cycle at 30 ms.
                    breatheStep -= ColorInterval;
                    // State changed.
                    if (breatheStep - ColorInterval < ColorInterval)
                    {
                        ColorState = false;
                    }
                }
                else
                {
                    breatheStep += ColorInterval;
                    if (breatheStep + ColorInterval > byte.MaxValue)
                    {
                        ColorState = true;
                    }
                }

                // calculate gamma
                byte value = (byte)((float)Math.Pow(breatheStep / 255f, 2.2) * 255f);

                // Gamma 2.2 makes low steps darker than linear: 255 stays 255, 128 becomes about
                // 56 and 15 becomes 0. R is never assigned and stays 0, matching the red 0 of the
                // UI color.
                G = B = value;

                // Apply the breathe color to UI thread.
                if (BreatheChannel != null)
                {
                    var breatheColor = Color.FromRgb(0, G, B);
                    Application.Current?.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        BreatheChannel.BreatheColor = breatheColor;
                    }));
                }

                // MixColor. Searcher has higher priority.
                HexHelper.DivideByte(SearchLEDIndex, out byte searchLEDIndexHigh, out byte searchLEDIndexLow);
                // The search index is split into a high and a low byte for the report.
                byte[] data = { 0, 48, 54, 49, BreatheIndex, G, R, B, searchLEDIndexHigh, searchLEDIndexLow, 0, 255, 0 };
                jm.WriteData(data);
            }
        }

        private sealed class LevelBarJob : IJob
        {
            private ControllerBRIRILIODevice jo;

            public LevelBarJob(ControllerBRIRILIODevice device)
            {
                jo = device;
            }

            public TimeSpan Interval => TimeSpan.FromMilliseconds(50);

            public byte X1 { get; set; }

            public byte Y1 { get; set; }

            public byte X2 { get; set; }

            public byte Y2 { get; set; }

            public void Execute(ISchedule schedule)
            {
                // Coordinates are read on every Execute, so DoLevelBarJob can move the rectangle
                // between ticks.
                byte[] data = { 0, 48, 54, 49, 174, 0, 255, 0, X1, Y1, X2, Y2 };
                jo.WriteData(data);
            }
        }

        private sealed class PaintJob : IJob
        {
            private ControllerBRIRILIODevice jp;

            public PaintJob(ControllerBRIRILIODevice device)
            {
                jp = device;
                Interval = TimeSpan.FromMilliseconds(50);
                PaintBitmap = new PaintBitmapModel();
            }

            public TimeSpan Interval { get; }

            public PaintBitmapModel PaintBitmap { get; }

            public byte PaintIndex { get; set; }

            public void Execute(ISchedule schedule)
            {
                // Packet count. Default is one.
                byte packetCount = 1;
                byte bitValue = 0;
                var unzippedPixels = new List<Color>();
                // packetCount starts at 1 so the first request is always sent. Each accepted
                // reply's byte 4 then sets the real count, so a count of 3 makes the loop also
                // fetch packets 1 and 2.
                for (byte packetIndex = 0; packetIndex < packetCount; packetIndex++)
                {
                    // packetIndex
                    byte[] send = { 0, 48, 56, 0, packetIndex, PaintIndex };
                    // The predicate accepts only a reply that echoes this packet index with a
                    // nonzero count. Any failed read abandons the whole frame, so PaintBitmap is
                    // not redrawn with partial data.
                    if (jp.WriteDataForRead(send, out byte[] callback, c => c[1] == 56 && c[3] == packetIndex && c[4] != 0))
                    {
                        packetCount = callback[4];
                        // Byte 2 of the latest reply is passed to Draw along with the pixels.
                        bitValue = callback[2];

                        // drawing data: rgb pixel by pixel
                        for (int i = 5; i < callback.Length - 2; i += 3)
                        {
                            // Pixels start at byte 5 as RGB triples and stop before the last two
                            // bytes; a 65-byte reply yields bytes 5 to 64 as 20 pixels.
                            unzippedPixels.Add(Color.FromRgb(callback[i], callback[i + 1], callback[i + 2]));
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                PaintBitmap.Draw(unzippedPixels.ToArray(), bitValue);
            }
        }
        #endregion
    }
}
