// Stand-in for Facepunch.Steamworks (Steamworks): the Steam client is a host that is not here; Init succeeds and achievements are kept in memory.
namespace Steamworks
{
    public static class SteamClient { }
}
namespace Steamworks.Data
{
    public struct Achievement { }
}
