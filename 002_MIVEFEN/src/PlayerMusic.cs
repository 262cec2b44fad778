using UnityEngine;

//plugin class for music status check

public class PlayerMusic : MonoBehaviour
{	
	public static bool IsMusicActive()
	{
		// Looks up the Java plugin class on every call; Android only.
		AndroidJavaClass pluginClass = new AndroidJavaClass("com.mivefen.ismusicactive.UnityPlugin");
        return pluginClass.CallStatic<bool>("isMusicActive");
	}
}
