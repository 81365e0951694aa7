/*
 * Visitor passed to Computer.Accept that updates each hardware item and then its sub-hardware
 * recursively; parameters and sensors are left untouched.
 */
using LibreHardwareMonitor.Hardware;

namespace BRIRILIO.Services
{
    public class Visitor : IVisitor
    {
        public void VisitComputer(IComputer computer)
        {
            computer.Traverse(this);
        }

        public void VisitHardware(IHardware hardware)
        {
            hardware.Update();
            foreach (var subHardware in hardware.SubHardware)
            {
                subHardware.Accept(this);
            }
        }

        public void VisitParameter(IParameter parameter)
        {
        }

        public void VisitSensor(ISensor sensor)
        {
        }
    }
}
