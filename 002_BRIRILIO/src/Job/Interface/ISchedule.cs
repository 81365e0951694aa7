using System;

namespace BRIRILIO.Job.Interface;

public interface ISchedule : IDisposable
{
    void DoJob(IJob job);

    void ExitJob();
}
