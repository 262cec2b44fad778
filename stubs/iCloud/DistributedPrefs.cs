// Stand-in for the iCloud key/value plugin's DistributedPrefs; not the real library. There is no
// iCloud here: it only keeps the storage choice and whether Init was called.
public static class DistributedPrefs
{
	public static bool useDistributedStorage;
	public static bool initialized;

	public static void Init()
	{
		initialized = true;
	}
}
