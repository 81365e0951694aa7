/*
 * Holds the power-on mode and delay for binding, and raises PropertyCommitted whenever PowerOn or
 * PowerTime is set. The delay is stored in hundredths of a second and is exposed in seconds
 * through PowerTimeInSeconds.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using BRIRILIO.Model.Controller.Entity;
using BRIRILIO.Model.Controller.Enum;
using BRIRILIO.Model.Controller.ViewObject;

namespace BRIRILIO.Model.Controller.View
{
    using ModeModel = BRIRILIO.Model.Controller.ViewObject.ModeModel;

    /// <summary>
    /// Power-on mode and delay. Plain setters notify PropertyCommitted; the WithoutUpdate setters
    /// only update the bindings.
    /// </summary>
    public class PowerTimeModel : ObservableObject
    {
        private ModeModel powerOn;

        public event EventHandler PropertyCommitted;

        public ModeModel PowerOn
        {
            get => powerOn;

            set
            {
                // Stores and notifies through PowerOnWithoutUpdate, then commits, even when the
                // new value equals the old one.
                PowerOnWithoutUpdate = value;

                PropertyCommit();
            }
        }

        public ModeModel PowerOnWithoutUpdate
        {
            set
            {
                powerOn = value;

                OnPropertyChanged(nameof(PowerOn));
                // ShowTimeInput is derived from PowerOn, so its binding has to be refreshed here
                // as well.
                OnPropertyChanged(nameof(ShowTimeInput));
            }
        }

        private ushort powerTime;


        public ushort PowerTime
        {
            get => powerTime;

            set
            {
                PowerTimeWithoutUpdate = value;

                PropertyCommit();
            }
        }

        public ushort PowerTimeWithoutUpdate
        {

            set
            {
                powerTime = value;
                OnPropertyChanged(nameof(PowerTime));
                OnPropertyChanged(nameof(PowerTimeInSeconds));
            }
        }

        public double PowerTimeInSeconds
        {
            get => powerTime / 100.0;
            // Seconds are converted to rounded hundredths, so 1.234 becomes 123 and reads back as
            // 1.23. The value goes through PowerTime, so this setter also commits.
            set => PowerTime = (ushort)Math.Round(value * 100);
        }

        /// <summary>
        /// Only a mode whose Type is 1 shows the delay input; a null PowerOn gives false.
        /// </summary>
        public bool ShowTimeInput => PowerOn?.Type == 1;

        public void PropertyCommit()
        {
            PropertyCommitted?.Invoke(this, EventArgs.Empty);
        }
    }
}
