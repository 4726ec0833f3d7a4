// Stand-in for Mono.Android (Android.OS.Bundle): the saved state handed to OnCreate; the launcher
// starts fresh and hands none.
namespace Android.OS
{
    public class Bundle
    {
    }
}
