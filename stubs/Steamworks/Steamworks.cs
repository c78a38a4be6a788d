// Stand-in for Steamworks.NET (namespace Steamworks): only the callback holder type and the stats
// callback struct that the game declares fields of. No Steam here: nothing registers or fires.
namespace Steamworks
{
    /// <summary>Holds a registration for a Steam callback of type T.</summary>
    public sealed class Callback<T>
    {
    }

    /// <summary>Steam's "user stats received" callback data.</summary>
    public struct UserStatsReceived_t
    {
    }
}
