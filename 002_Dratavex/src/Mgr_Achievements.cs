/*
 * Declares the achievement manager's data: per-stat and per-achievement state records, an
 * event-type enum, and queue entries that each carry one event with its achievement, stat,
 * activity or value. It also holds lists of assets, platform services and a sync queue, with no
 * behavior beyond accessors.
 */
using System.Collections.Generic;
using UnityEngine;

public class Mgr_Achievements : MonoBehaviour
{
	public class StatState
	{
		public SO_AchievementStat stat;

		public string steamId;

		public string ps5Id;

		public int value;

		public ulong completionMask;

		public string steamCollectStatId;

		public int psTitleStorageSlot;

		public ulong CompletionMask
		{
			get
			{
				return completionMask;
			}
			set
			{
				// The setter ORs bits in, so bits only accumulate: a mask of 0b0101 given 0b0010
				// becomes 0b0111, and no bit can be cleared through this property.
				completionMask |= value;
			}
		}
	}

	public enum EventType
	{
		/// <summary>
		/// -1 marks no event, keeping 0 for AwardAchievement.
		/// </summary>
		Nothing = -1,
		AwardAchievement = 0,
		IncreaseStat = 1,
		BeginActivity = 2,
		MakeActivityAvailable = 3,
		MakeActivityUnavailable = 4,
		ResumeActivity = 5,
		ResetActivity = 6,
		CompleteActivity = 7,
		RefreshStats = 8,
		RefreshStatsStep2 = 9
	}

	public class AchState
	{
		public string steamId;

		public int ps5Id;

		public int ps4Id;

		public bool completed;
	}

	[System.Serializable]
	public struct SnoopItem
	{
		public string Key;

		public List<string> Value;
	}

	public class QueueEntry
	{
		public EventType type;

		public SO_Achievement ach;

		public SO_AchievementStat stat;

		public SO_AchievementActivity act;

		public SO_AchievementActivity subtask;

		public List<SO_AchievementActivity> completedTasks;

		public int statValue;
	}

	public List<SO_Achievement> allAchievements;

	public List<SO_AchievementStat> allStats;

	public static Mgr_Achievements instance;

	public SO_AchievementActivity mainStoryActivity;

	public List<SO_AchievementActivity> episodeActivities;

	public int currentEpisode;

	public List<SO_AchievementStat> musicStats;

	public SO_AchievementStat bestMusicStat;

	public SO_AchievementStat allMusicStat;

	public List<SnoopItem> TagSnooper;

	public bool tagsSnoopedThisLine;

	public List<StatState> statsValue;

	public List<AchState> completedAchievements;

	public PlatformServices platform;

	public Queue<QueueEntry> syncQueue;

	public bool achievementsAreAutomatic;

	public bool asyncActive;

	public bool updateSteam;

	public static Mgr_Achievements Instance
	{
		// Returns the static field as is and creates nothing, so it stays null until instance is
		// assigned.
		get
		{
			return instance;
		}
	}
}
