// Stand-in for Shiny's AccessState: the answer to a permission request.
namespace Shiny
{
    public enum AccessState
    {
        Available
    }
}
