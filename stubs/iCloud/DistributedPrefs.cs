// Stand-in for the iCloud key/value plugin's DistributedPrefs; not the real library. There is no
// iCloud here: it only keeps the storage choice.
public static class DistributedPrefs
{
	public static bool useDistributedStorage;

	public static void Init()
	{
	}
}
