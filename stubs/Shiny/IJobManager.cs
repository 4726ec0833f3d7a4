// Stand-in for Shiny's IJobManager: registers periodic jobs.
namespace Shiny.Jobs
{
    public interface IJobManager
    {
        void Register(JobInfo jobInfo);

        void CancelAll();
    }
}
