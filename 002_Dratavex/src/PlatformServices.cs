/*
 * Holds platform initialization flags and a Steamworks callback for received user stats.
 */
using Steamworks;

public class PlatformServices
{
	public const int steamAppId = 0;

	public static bool s_everInitialized;

	public bool initialized;

	public bool apiInit;

	public Callback<UserStatsReceived_t> m_UserStatsReceived;
}
