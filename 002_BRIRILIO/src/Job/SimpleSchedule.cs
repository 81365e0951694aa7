/*
 * Runs one repeating job at a time. DoJob cancels any running loop, then starts a task that calls
 * Execute and waits the job's Interval, repeating until the token is cancelled. ExitJob stops the
 * loop without starting a new one, and Dispose stops it for good. One lock guards the token
 * source, which is replaced after each cancel so the next loop starts with a fresh token.
 */
using BRIRILIO.Job.Interface;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BRIRILIO.Job;

public class SimpleSchedule : ISchedule, IDisposable
{
    private readonly object _lock = new();
    private CancellationTokenSource _cts = new();
    private bool _disposed;

    public void DoJob(IJob job)
    {
        CancellationTokenSource localCts;
        lock (_lock)
        {
            if (_disposed) return;
            CancelJob();
            // Taken under the lock so this loop keeps its own token after a later call replaces
            // _cts.
            localCts = _cts;

            _ = Task.Run(async () =>
            {
                while (!localCts.IsCancellationRequested)
                {
                    // Execute runs before the first delay, so a new job fires at once. An
                    // exception thrown from Execute ends this loop's task.
                    job.Execute(this);
                    try
                    {
                        await Task.Delay(job.Interval, localCts.Token);
                    }
                    catch (OperationCanceledException)
                    {
                        break;
                    }
                }
            }, localCts.Token);
        }
    }

    public void ExitJob()
    {
        lock (_lock)
        {
            if (_disposed) return;
            CancelJob();
        }
    }

    private void CancelJob()
    {
        _cts.Cancel();
        _cts = new CancellationTokenSource();
    }

    public void Dispose()
    {
        lock (_lock)
        {
            if (_disposed) return;
            _disposed = true;
            _cts.Cancel();
            _cts = null;
        }
    }
}
