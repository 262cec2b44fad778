// Stand-in for the Prime31 Play Game Services plugin (PlayGameServices, GPGManager, GPGSnapshot,
// GPGSnapshotConflictPolicy, DateTimeExtensions); not the real library. Never signed in: nothing is
// sent anywhere; unlocks, scores and leaderboards shown are recorded below, snapshots are dropped.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public enum GPGSnapshotConflictPolicy
	{
		MostRecentlyModified
	}

	public class GPGSnapshot
	{
		public byte[] snapshotData;
	}

	/// <summary>
	/// The events the plugin raises; this stand-in never raises them (no sign-in, no snapshots).
	/// </summary>
	public static class GPGManager
	{
		public static event Action<string> authenticationSucceededEvent;
		public static event Action<string> authenticationFailedEvent;
		public static event Action<GPGSnapshot> loadSnapshotSucceededEvent;
		public static event Action<string> loadSnapshotFailedEvent;
		public static event Action saveSnapshotSucceededEvent;
		public static event Action<string> saveSnapshotFailedEvent;
	}

	public static class PlayGameServices
	{
		public class SubmittedScore
		{
			public string leaderboardId;
			public long score;
			public string scoreTag;
		}

		// What the game sent, for tests to read.
		public static List<string> unlockedAchievements = new List<string>();
		public static List<SubmittedScore> submittedScores = new List<SubmittedScore>();
		public static int leaderboardsShown;

		public static bool isSignedIn()
		{
			return false;
		}

		public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
		{
			unlockedAchievements.Add(achievementId);
		}

		public static void submitScore(string leaderboardId, long score, string scoreTag)
		{
			submittedScores.Add(new SubmittedScore { leaderboardId = leaderboardId, score = score, scoreTag = scoreTag });
		}

		public static void showLeaderboards()
		{
			leaderboardsShown++;
		}

		public static void saveSnapshot(string snapshotName, bool createIfMissing, byte[] data, string description, GPGSnapshotConflictPolicy conflictPolicy)
		{
		}

		public static void loadSnapshot(string snapshotName)
		{
		}

		public static void deleteSnapshot(string snapshotName)
		{
		}
	}

	public static class DateTimeExtensions
	{
		/// <summary>
		/// Whole seconds since 1970-01-01 UTC.
		/// </summary>
		public static long toEpochTime(this DateTime self)
		{
			DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			return (long)(self.ToUniversalTime() - epoch).TotalSeconds;
		}
	}
}
