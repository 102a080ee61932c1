// Stand-in for the AndroidHUD library (Android only, not served by the package registry): the app
// only names its namespace.
namespace AndroidHUD
{
    public static class AndHUD { }
}
