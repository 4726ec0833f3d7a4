/*
 * Declares an empty file service interface and the class that implements it.
 */
namespace Obleza.Services
{
    public interface IFileService
    {
    }

    public class FileService : IFileService
    {
    }
}
