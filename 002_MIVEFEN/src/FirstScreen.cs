/*
 * Avatar picker. Open places the five avatars along x in the order set by
 * GameParameters.avatarsOrder. SelectAvatar animates the choice, shows its name and saves it right
 * away, and SelectBtn leaves through MenuController2 once any avatar is chosen. Update keeps the
 * chosen avatar's ring turning.
 */
using UnityEngine;

public class FirstScreen : MonoBehaviour {
	public static FirstScreen instance;
	
	public GameObject pane;
	public GameObject[] selectCircle;
	public GameObject buttonOK, buttonDisabled;

	public TextMesh avatarText;
	public GameObject[] avatarObj;

	/// <summary>
	/// -1 means nothing is chosen; Update and SelectBtn test for &gt;= 0.
	/// </summary>
	public int selectedAvatar = -1;
	/// <summary>
	/// x positions for order slots 1 to 5, from left to right.
	/// </summary>
	float[] avatarPosX = {-359, -180, 0f, 185, 371};
	int chooseCount = 0;

	
	void Start() {
		instance = this;
		pane.SetActive(false);
	}
	
	void OnDestroy() {
		instance = null;
		
		Destroy(gameObject.GetComponent<Rigidbody>());
		Destroy(gameObject.GetComponent<Collider>());
		Destroy(gameObject);
		Destroy(this);
	}
	
	void Update()	{
		if (selectedAvatar >= 0) {
			// The ring turns at 92 degrees per second.
			selectCircle[selectedAvatar].transform.Rotate(0, 0, 92 * Time.deltaTime);
		}
	}

	public void Open()	{
		for (int iAvatar = 0; iAvatar < 5; iAvatar++) {
			// avatarsOrder holds 1-based slots: a value of 3 puts the avatar at avatarPosX[2] = 0,
			// and y and z are kept.
			avatarObj[iAvatar].transform.position = new Vector3(avatarPosX[GameParameters.instance.avatarsOrder[iAvatar] - 1], avatarObj[iAvatar].transform.position.y, avatarObj[iAvatar].transform.position.z);
		}
		pane.SetActive(true);
	}
	
	public void SelectBtn()	{
		if (selectedAvatar >= 0) {
			MenuController2.instance.BackFromFirstScreen();
		}
	}
	
	public void Close()	{
		pane.SetActive(false);	
	}
	
	public void SelectAvatar(int num)	{
		chooseCount++;
		
		if (buttonDisabled.activeSelf) buttonDisabled.SetActive(false);
		buttonOK.SetActive(true);
		
		// Shrinks the old ring to 0.1 and sets its avatar back to normal size before the new one
		// grows.
		if (selectedAvatar >= 0 && selectedAvatar != num) {
			iTween.ScaleTo(selectCircle[selectedAvatar], iTween.Hash("time", 0.7f, "easetype", "easeInBack", "scale", new Vector3(0.1f, 0.1f, 0.1f)));
			iTween.ScaleTo(avatarObj[selectedAvatar], iTween.Hash("time", 0.7f, "easetype", "easeInBack", "scale", new Vector3(1, 1, 1)));
		}
		
		selectedAvatar = num;
		iTween.ScaleTo(selectCircle[num], iTween.Hash("time", 0.7f, "easetype", "easeOutBack", "scale", new Vector3(0.8f, 0.8f, 0.8f)));
		iTween.ScaleTo(avatarObj[num], iTween.Hash("time", 0.7f, "easetype", "easeInBack", "scale", new Vector3(1.2f, 1.2f, 1.2f)));
		
		switch (selectedAvatar) {
		case 0:
			avatarText.text = TextsData.GetText("avatar_caleb");
			break;
		case 1:
			avatarText.text = TextsData.GetText("avatar_troll");
			break;
		case 2:
			avatarText.text = TextsData.GetText("avatar_ray");
			break;
		case 3:
			avatarText.text = TextsData.GetText("avatar_shino");
			break;
		case 4:
			avatarText.text = TextsData.GetText("avatar_roxana");
			break;
		}
		
		// The choice is saved on every pick, not when OK is pressed.
		PrefsManager.prefsContainer.avatar = num;
		PrefsManager.instance.SavePrefs();
		MenuController2.instance.SetAvatar();
	}
	
	public void SelectAvatar1()	{
		// These wrappers skip reselecting the current avatar, so the tweens and the save do not
		// run again.
		if (selectedAvatar != 0) SelectAvatar(0);
	}
	
	public void SelectAvatar2()	{
		if (selectedAvatar != 1) SelectAvatar(1);
	}
	
	public void SelectAvatar3()	{
		if (selectedAvatar != 2) SelectAvatar(2);
	}
	
	public void SelectAvatar4()	{
		if (selectedAvatar != 3) SelectAvatar(3);
	}
	
	public void SelectAvatar5()	{
		if (selectedAvatar != 4) SelectAvatar(4);
	}
}
