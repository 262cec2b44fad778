// Stand-in for the Prime31 Play Game Services plugin (PlayGameServices, GPGManager, GPGSnapshot,
// GPGSnapshotConflictPolicy, DateTimeExtensions); not the real library. Never signed in: every
// call is only recorded in the public static lists below, nothing is sent anywhere.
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
		public class SavedSnapshot
		{
			public string name;
			public bool createIfMissing;
			public byte[] data;
			public string description;
			public GPGSnapshotConflictPolicy conflictPolicy;
		}

		public class SubmittedScore
		{
			public string leaderboardId;
			public long score;
			public string scoreTag;
		}

		// What the game sent, for tests to read.
		public static List<string> unlockedAchievements = new List<string>();
		public static List<SubmittedScore> submittedScores = new List<SubmittedScore>();
		public static List<SavedSnapshot> savedSnapshots = new List<SavedSnapshot>();
		public static List<string> loadedSnapshots = new List<string>();
		public static List<string> deletedSnapshots = new List<string>();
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
			savedSnapshots.Add(new SavedSnapshot { name = snapshotName, createIfMissing = createIfMissing, data = data, description = description, conflictPolicy = conflictPolicy });
		}

		public static void loadSnapshot(string snapshotName)
		{
			loadedSnapshots.Add(snapshotName);
		}

		public static void deleteSnapshot(string snapshotName)
		{
			deletedSnapshots.Add(snapshotName);
		}

		/// <summary>
		/// Empties the recorded lists (for tests).
		/// </summary>
		public static void ClearRecords()
		{
			unlockedAchievements.Clear();
			submittedScores.Clear();
			savedSnapshots.Clear();
			loadedSnapshots.Clear();
			deletedSnapshots.Clear();
			leaderboardsShown = 0;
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
