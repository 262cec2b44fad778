using UnityEngine;
using System;


/// <summary>
/// Implementation of iOS specific events
/// </summary>

public class iCloudEvents : MonoBehaviour
{
	/// <summary>
	/// Unknown is used for any message that matches none of the four reasons.
	/// </summary>
	public enum NSUbiquitousKeyValueStoreChangeReason
	{
		NSUbiquitousKeyValueStoreServerChange,
		NSUbiquitousKeyValueStoreInitialSyncChange,
		NSUbiquitousKeyValueStoreQuotaViolationChange,
		NSUbiquitousKeyValueStoreAccountChange,
		Unknown
	}

	/// fires when a key is changed externally
	public static event Action<NSUbiquitousKeyValueStoreChangeReason> storageChangedExternallyEvent;

	/// fires when a KVP changes
	public static event Action<string> changedKeysEvent;

	public static event Action<bool> useICloudResponse;


	/// passed an NSString that details the reason for the storage change. The possible values are:
	/// NSUbiquitousKeyValueStoreServerChange, NSUbiquitousKeyValueStoreInitialSyncChange,
	/// NSUbiquitousKeyValueStoreQuotaViolationChange and NSUbiquitousKeyValueStoreAccountChange.
	private void StorageChangedExternallyEventPasser( string message )
	{
		var reasonForChange = NSUbiquitousKeyValueStoreChangeReason.Unknown;
		// Matching is exact and case-sensitive against these lowercase tokens.
		if( "serverchange".Equals( message ) )
			reasonForChange = NSUbiquitousKeyValueStoreChangeReason.NSUbiquitousKeyValueStoreServerChange;
		else if( "initialsync".Equals( message ) )
			reasonForChange = NSUbiquitousKeyValueStoreChangeReason.NSUbiquitousKeyValueStoreInitialSyncChange;
		else if( "quotaviolation".Equals( message ) )
			reasonForChange = NSUbiquitousKeyValueStoreChangeReason.NSUbiquitousKeyValueStoreQuotaViolationChange;
		else if( "accountchange".Equals( message ) )
			reasonForChange = NSUbiquitousKeyValueStoreChangeReason.NSUbiquitousKeyValueStoreAccountChange;
		
		if( storageChangedExternallyEvent != null )
			storageChangedExternallyEvent( reasonForChange );
	}


	/// passed an NSString containing the changed key(s) separated by semicolons
	private void ChangedKeysEventPasser( string message)
	{
		if( changedKeysEvent != null )
			changedKeysEvent( message );
	}

	/// <summary>
	/// "1" turns iCloud on: it stores iCloudEnabled=1 and initializes distributed storage. Any
	/// other message stores 2, stays local and marks iCloudReady. iCloudClosed is set only after
	/// listeners are told the result.
	/// </summary>
	private void UseICloudResponse(string message){

		if( "1".Equals( message) ) {
			PlayerPrefs.SetInt("iCloudEnabled", 1);
			DistributedPrefs.useDistributedStorage = true;
			DistributedPrefs.Init();
		} else {
			PlayerPrefs.SetInt("iCloudEnabled", 2);
			DistributedPrefs.useDistributedStorage = false;
			PlayerPrefs.SetInt("iCloudReady", 1);
		}

		if( useICloudResponse != null )
			useICloudResponse( "1".Equals( message) );

		Global.iCloudClosed = true;
	}
}
