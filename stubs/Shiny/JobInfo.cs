// Stand-in for Shiny's JobInfo: which job type to run, under which identifier, how often.
using System;

namespace Shiny.Jobs
{
    public class JobInfo
    {
        public JobInfo(Type jobType, string identifier, TimeSpan interval)
        {
            JobType = jobType;
            Identifier = identifier;
            Interval = interval;
        }

        public Type JobType { get; }

        public string Identifier { get; }

        public TimeSpan Interval { get; }
    }
}
