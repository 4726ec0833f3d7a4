/*
 * Declares an empty assistant service interface and the class that implements it.
 */
namespace Obleza.Services
{
    public interface IAssistantService
    {
    }

    public class AssistantService : IAssistantService
    {
    }
}
