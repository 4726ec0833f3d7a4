// Stand-in for Shiny's job manager: each registered job runs on a System.Threading timer every
// JobInfo.Interval. The job is created for each run with Activator; its constructor arguments
// are resolved from ShinyHost.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Serilog;

namespace Shiny.Jobs
{
    public class JobManager : IJobManager
    {
        private readonly Dictionary<string, Registration> registrations = new Dictionary<string, Registration>();

        public void Register(JobInfo jobInfo)
        {
            var registration = new Registration();
            registration.Timer = new Timer(_ => Run(jobInfo, registration), null, jobInfo.Interval, jobInfo.Interval);

            lock (registrations)
            {
                if (registrations.TryGetValue(jobInfo.Identifier, out var previous))
                {
                    previous.Stop();
                }
                registrations[jobInfo.Identifier] = registration;
            }
        }

        public void CancelAll()
        {
            lock (registrations)
            {
                foreach (var registration in registrations.Values)
                {
                    registration.Stop();
                }
                registrations.Clear();
            }
        }

        private static async void Run(JobInfo jobInfo, Registration registration)
        {
            // A run still going when the timer ticks again is not overlapped.
            if (Interlocked.Exchange(ref registration.Running, 1) == 1)
            {
                return;
            }

            try
            {
                var constructor = jobInfo.JobType.GetConstructors()[0];
                var arguments = constructor.GetParameters().Select(p => ShinyHost.Resolve(p.ParameterType)).ToArray();
                var job = (IJob)Activator.CreateInstance(jobInfo.JobType, arguments);
                await job.Run(jobInfo, registration.Cancellation.Token);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Job {Identifier} failed", jobInfo.Identifier);
            }
            finally
            {
                Interlocked.Exchange(ref registration.Running, 0);
            }
        }

        private class Registration
        {
            public Timer Timer;
            public readonly CancellationTokenSource Cancellation = new CancellationTokenSource();
            public int Running;

            public void Stop()
            {
                Cancellation.Cancel();
                Timer.Dispose();
            }
        }
    }
}
