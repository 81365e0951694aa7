/*
 * Tests SimpleSchedule with a job that only counts its runs, polling for up to five seconds
 * wherever a run is expected. DoJob should run the job at once and then each interval, stop the
 * job started before it, and stop on ExitJob; Dispose should stop the running job so that later
 * DoJob calls start nothing.
 */
using BRIRILIO.Job;
using BRIRILIO.Job.Interface;
using System;
using System.Threading;
using Xunit;

namespace BRIRILIO.Tests;

public class SimpleScheduleTests
{
    /// <summary>
    /// Runs may arrive on another thread, so the count uses Interlocked and Volatile.
    /// </summary>
    private sealed class CountingJob(TimeSpan interval) : IJob
    {
        private int _count;

        public int Count => Volatile.Read(ref _count);

        public TimeSpan Interval { get; } = interval;

        public void Execute(ISchedule schedule) => Interlocked.Increment(ref _count);
    }

    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(5);

    [Fact]
    public void DoJob_RunsAtOnceBeforeTheFirstInterval()
    {
        using var schedule = new SimpleSchedule();
        var job = new CountingJob(TimeSpan.FromMinutes(10));

        schedule.DoJob(job);

        Assert.True(SpinWait.SpinUntil(() => job.Count == 1, Wait));
        // With a ten-minute interval, any second run in this pause would come before its interval.
        Thread.Sleep(100);
        Assert.Equal(1, job.Count);
    }

    [Fact]
    public void DoJob_RepeatsEachIntervalUntilExitJob()
    {
        using var schedule = new SimpleSchedule();
        var job = new CountingJob(TimeSpan.FromMilliseconds(10));

        schedule.DoJob(job);
        Assert.True(SpinWait.SpinUntil(() => job.Count >= 3, Wait));
        schedule.ExitJob();
        // Lets a run already under way finish before the count is taken.
        Thread.Sleep(50);
        int stopped = job.Count;
        Thread.Sleep(150);

        Assert.Equal(stopped, job.Count);
    }

    [Fact]
    public void DoJob_StopsTheJobBefore()
    {
        using var schedule = new SimpleSchedule();
        var first = new CountingJob(TimeSpan.FromMilliseconds(10));
        var second = new CountingJob(TimeSpan.FromMilliseconds(10));

        schedule.DoJob(first);
        Assert.True(SpinWait.SpinUntil(() => first.Count >= 1, Wait));
        schedule.DoJob(second);
        Thread.Sleep(50);
        int stopped = first.Count;

        Assert.True(SpinWait.SpinUntil(() => second.Count >= 3, Wait));
        Assert.Equal(stopped, first.Count);
    }

    [Fact]
    public void Dispose_StopsTheJobAndRefusesNewOnes()
    {
        var schedule = new SimpleSchedule();
        var running = new CountingJob(TimeSpan.FromMilliseconds(10));
        var later = new CountingJob(TimeSpan.FromMilliseconds(10));
        schedule.DoJob(running);
        Assert.True(SpinWait.SpinUntil(() => running.Count >= 1, Wait));

        schedule.Dispose();
        Thread.Sleep(50);
        int stopped = running.Count;
        // ExitJob after Dispose is expected not to throw, and the later job is expected never to
        // run.
        schedule.DoJob(later);
        schedule.ExitJob();
        Thread.Sleep(150);

        Assert.Equal(stopped, running.Count);
        Assert.Equal(0, later.Count);
    }
}
