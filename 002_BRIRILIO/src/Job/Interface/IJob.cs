using System;

namespace BRIRILIO.Job.Interface;

/// <summary>
/// Work that a schedule runs again every Interval.
/// </summary>
public interface IJob
{
    TimeSpan Interval { get; }

    void Execute(ISchedule schedule);
}
