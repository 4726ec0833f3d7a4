// Stand-in for Shiny's IJob: a background job the job manager runs.
using System.Threading;
using System.Threading.Tasks;

namespace Shiny.Jobs
{
    public interface IJob
    {
        Task Run(JobInfo jobInfo, CancellationToken cancelToken);
    }
}
