// Stand-in for the FluentScheduler package (not served by the package registry here): only the members the
// program calls. A Registry lists jobs; JobManager runs each one now and/or every N minutes on a timer,
// skipping a run while the previous one of the same job is still going (non-reentrant).
using System;
using System.Collections.Generic;
using System.Threading;

namespace FluentScheduler
{
    public interface IJob
    {
        void Execute();
    }

    public class Registry
    {
        internal readonly List<Schedule> Schedules = new List<Schedule>();
        internal bool NonReentrant;

        public void NonReentrantAsDefault() => NonReentrant = true;

        public Schedule Schedule(Func<IJob> job)
        {
            var schedule = new Schedule(job);
            Schedules.Add(schedule);
            return schedule;
        }
    }

    public class Schedule
    {
        internal readonly Func<IJob> Job;
        internal string Name;
        internal bool RunNow;
        internal TimeSpan? Interval;

        internal Schedule(Func<IJob> job) => Job = job;

        public Schedule WithName(string name)
        {
            Name = name;
            return this;
        }

        public SpecificTimeUnit ToRunNow()
        {
            RunNow = true;
            return new SpecificTimeUnit(this);
        }
    }

    public class SpecificTimeUnit
    {
        private readonly Schedule schedule;

        internal SpecificTimeUnit(Schedule schedule) => this.schedule = schedule;

        public TimeUnit AndEvery(int interval) => new TimeUnit(schedule, interval);
    }

    public class TimeUnit
    {
        private readonly Schedule schedule;
        private readonly int interval;

        internal TimeUnit(Schedule schedule, int interval)
        {
            this.schedule = schedule;
            this.interval = interval;
        }

        public void Minutes() => schedule.Interval = TimeSpan.FromMinutes(interval);
    }

    public static class JobManager
    {
        private static readonly List<Timer> Timers = new List<Timer>();

        public static void Initialize(Registry registry)
        {
            foreach (var schedule in registry.Schedules)
            {
                int running = 0;
                var due = schedule.RunNow ? TimeSpan.Zero : schedule.Interval ?? Timeout.InfiniteTimeSpan;
                var period = schedule.Interval ?? Timeout.InfiniteTimeSpan;
                lock (Timers)
                    Timers.Add(new Timer(_ =>
                    {
                        if (registry.NonReentrant && Interlocked.Exchange(ref running, 1) == 1)
                            return;
                        try
                        {
                            schedule.Job().Execute();
                        }
                        catch (Exception ex)
                        {
                            JobException?.Invoke(ex);
                        }
                        finally
                        {
                            Interlocked.Exchange(ref running, 0);
                        }
                    }, null, due, period));
            }
        }

        /// <summary>
        /// JobException here passes the bare exception; FluentScheduler's event passes a
        /// JobExceptionInfo that also carries the job's name.
        /// </summary>
        public static event Action<Exception> JobException;

        public static void Stop()
        {
            lock (Timers)
            {
                Timers.ForEach(t => t.Dispose());
                Timers.Clear();
            }
        }
    }
}
