/*
 * Holds sprites assigned in the Inspector in one component, which registers itself as a shared
 * static instance when it starts, survives scene loads, and clears that instance when destroyed.
 */
using UnityEngine;

public class SpritesContainer : MonoBehaviour 
{
	/// <summary>
	/// Stays null until Start runs, so code reading it earlier gets null.
	/// </summary>
	public static SpritesContainer instance;
	public Sprite emptySkill;
	public Sprite pointsMultiplier;
	public Sprite reducedSlowDown;
	public Sprite easyNearMiss;
	public Sprite headStart;
	public Sprite cashMultiplier;
	public Sprite moreStars;
	public Sprite easyCombo;
	public Sprite extraLife;
	public Sprite moreCoins;
	public Sprite extraTime;
	public Sprite unknownSkill;
	
	public Sprite emptyRound;
	public Sprite[] tier;
	public Sprite playerAvatar;
	public Sprite bossAvatar;

	public Sprite[] storeGraphic;
	// Use this for initialization
	void Start () 
	{

		instance = this;
		// Keeps the sprites reachable through instance after scene changes.
		DontDestroyOnLoad(gameObject);
	}

	void OnDestroy()
	{
		// Cleared so callers see null once this object is gone.
		instance = null;
		Destroy(gameObject.GetComponent<Rigidbody>());
		Destroy(gameObject.GetComponent<Collider>());
		Destroy(gameObject);
		Destroy(this);
	}
}
