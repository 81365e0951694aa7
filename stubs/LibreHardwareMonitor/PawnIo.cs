// Plain stand-in for LibreHardwareMonitor's PawnIO driver check: the driver is a device, so it is
// reported as installed at 2.0 and start-up offers no installer that the program folder lacks.
using System;

namespace LibreHardwareMonitor.PawnIo;

public static class PawnIo
{
    public static bool IsInstalled => true;

    public static Version Version => new(2, 0, 0, 0);
}
