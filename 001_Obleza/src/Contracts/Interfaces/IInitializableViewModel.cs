using System.Threading.Tasks;

namespace Obleza.Contracts.Interfaces
{
    /// <summary>
    /// View models with async Initialize and Finalize steps and a settable busy flag.
    /// </summary>
    public interface IInitializableViewModel
    {
        bool IsBusy { get; set; }
        Task Initialize();
        Task Finalize();
    }
}
