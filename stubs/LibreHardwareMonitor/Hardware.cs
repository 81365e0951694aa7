// Plain stand-in for LibreHardwareMonitor: the hardware sensors are a device this machine does not
// reach, so Computer opens and finds one stand-in CPU (when IsCpuEnabled) with one temperature
// sensor that reads a plain 40 °C; only the members BRIRILIO calls.
using System.Collections.Generic;

namespace LibreHardwareMonitor.Hardware;

public enum SensorType
{
    Temperature
}

public enum HardwareType
{
    Cpu
}

public class Identifier(params string[] parts)
{
    public override string ToString() => "/" + string.Join("/", parts);
}

public interface IParameter
{
}

public interface ISensor
{
    IHardware Hardware { get; }
    string Name { get; }
    Identifier Identifier { get; }
    float? Value { get; }
    float? Max { get; }
    float? Min { get; }
    SensorType SensorType { get; }
}

public interface IHardware
{
    string Name { get; }
    HardwareType HardwareType { get; }
    ISensor[] Sensors { get; }
    IHardware[] SubHardware { get; }
    void Update();
    void Accept(IVisitor visitor);
}

public interface IComputer
{
    void Traverse(IVisitor visitor);
}

public interface IVisitor
{
    void VisitComputer(IComputer computer);
    void VisitHardware(IHardware hardware);
    void VisitSensor(ISensor sensor);
    void VisitParameter(IParameter parameter);
}

public class Computer : IComputer
{
    private readonly List<IHardware> _hardware = [];

    public bool IsCpuEnabled { get; set; }
    public bool IsGpuEnabled { get; set; }
    public bool IsStorageEnabled { get; set; }

    public IList<IHardware> Hardware => _hardware;

    /// <summary>
    /// No sensor driver is reachable, so opening finds only the stand-in CPU.
    /// </summary>
    public void Open()
    {
        _hardware.Clear();
        if (IsCpuEnabled)
        {
            _hardware.Add(new StandInCpu());
        }
    }

    public void Accept(IVisitor visitor) => visitor.VisitComputer(this);

    public void Traverse(IVisitor visitor)
    {
        foreach (var hardware in _hardware)
        {
            hardware.Accept(visitor);
        }
    }
}

internal class StandInCpu : IHardware
{
    public StandInCpu() => Sensors = [new StandInTemperature(this)];

    public string Name => "Stand-in CPU";
    public HardwareType HardwareType => HardwareType.Cpu;
    public ISensor[] Sensors { get; }
    public IHardware[] SubHardware { get; } = [];

    /// <summary>
    /// The reading is plain, so there is nothing to refresh.
    /// </summary>
    public void Update()
    {
    }

    public void Accept(IVisitor visitor) => visitor.VisitHardware(this);
}

internal class StandInTemperature(IHardware hardware) : ISensor
{
    public IHardware Hardware { get; } = hardware;
    public string Name => "Stand-in temperature";
    public Identifier Identifier { get; } = new("standin-cpu", "temperature", "0");
    public float? Value => 40;
    public float? Max => 40;
    public float? Min => 40;
    public SensorType SensorType => SensorType.Temperature;
}
