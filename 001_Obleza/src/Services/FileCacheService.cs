/*
 * Declares an empty file cache service interface and the class that implements it.
 */
namespace Obleza.Services
{
    public interface IFileCacheService
    {
    }

    public class FileCacheService : IFileCacheService
    {
    }
}
