/*
 * Wraps a LibreHardwareMonitor ISensor for binding and reads every value straight from the sensor
 * on each get. A missing Value, Max or Min is shown as 0.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using LibreHardwareMonitor.Hardware;

namespace BRIRILIO.Model
{
    public class SensorModel : ObservableObject
    {
        private ISensor sensor;

        public SensorModel(ISensor sensor)
        {
            this.sensor = sensor;
        }

        public string Name => sensor.Hardware.Name + " - " + sensor.Name;

        public string Identifier => sensor.Identifier.ToString();

        public float Value => sensor.Value ?? 0;

        public float Max => sensor.Max ?? 0;

        public float Min => sensor.Min ?? 0;

        public SensorType SensorType => sensor.SensorType;

        public HardwareType HardwareType => sensor.Hardware.HardwareType;

        public void UpdateValue()
        {
            // Only Value is announced, so bindings to Max and Min do not refresh from this call.
            OnPropertyChanged("Value");
        }
    }
}
