using System.IO;
using System.Threading.Tasks;

namespace Obleza.Contracts.Interfaces.Helpers
{
    /// <summary>
    /// Saves a memory stream under a file name and content type, returning a string.
    /// </summary>
    public interface ISave
    {
        Task<string> Save(string filename, string contentType, MemoryStream stream);
    }
}
