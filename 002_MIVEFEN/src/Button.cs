/*
 * Builds a touch and navigation button that forwards a press to the method named methodName on
 * control. On touch-up it locks all buttons through ButtonController for 0.5 seconds. It can then
 * squeeze the button and tint it briefly before invoking the method, while whileClicking blocks
 * further presses until the call has been made. The button registers with NavigationManager while
 * it is enabled, and a navigation accept calls the method directly.
 */
using UnityEngine;
using System.Collections;
using MIVEFEN.ExtendedInput.Navigation;

public class Button : Touchable, INavigatable
{
	public MonoBehaviour control;
	public string methodName;

	public bool showClick;
	public bool showScale = true;
	bool whileClicking;

	public SpriteRenderer activeMat;
	public GameObject activeObject;
	
	float startScaleX;
	float startScaleY;
	float startScaleZ;
	
	/// <summary>
	/// With scaling on, the button shrinks to 90 percent over 0.05 seconds and SilverBtn restores
	/// it over 0.2 seconds before the call. That puts the method about 0.25 seconds after release,
	/// within the 0.5 second lock. With scaling off, the method runs immediately. activeObject
	/// defaults to this button.
	/// </summary>
	public override void OnTouchUp ()
	{
		Debug.Log("++name=="+ name);
		Debug.Log("++parentname=="+ transform.parent.name);
		
		if (ButtonController.instance.btnEnabled && whileClicking == false && gameObject.activeSelf) {
			ButtonController.instance.BtnLock(0.5f);
			
			if (activeObject == null) {
				activeObject = this.gameObject;
			}
			
			startScaleX = activeObject.transform.localScale.x;
			startScaleY = activeObject.transform.localScale.y;
			startScaleZ = activeObject.transform.localScale.z;
			
			if (showClick == true && whileClicking == false && showScale == true) {
				whileClicking = true;
				StartCoroutine (ShowButton ());
				iTween.ScaleTo (activeObject , iTween.Hash("time",0.05f, "easetype", "easeOutBack", "scale", new Vector3(startScaleX * 0.9f, startScaleY * 0.9f, startScaleZ), "oncomplete", "SilverBtn", "oncompletetarget", this.gameObject));
			}
			else if (whileClicking == false && showScale == true) {
				whileClicking = true;
				iTween.ScaleTo (activeObject , iTween.Hash("time",0.05f, "easetype", "easeOutBack", "scale", new Vector3(startScaleX * 0.9f, startScaleY * 0.9f, startScaleZ), "oncomplete", "SilverBtn", "oncompletetarget", this.gameObject));
			}
			else {
				ClickAction ();
			}
		}
	}
	
	/// <summary>
	/// Called when the squeeze finishes, using the scale recorded at touch-up, and it delays the
	/// action until the restoring tween ends.
	/// </summary>
	void SilverBtn ()
	{
		iTween.ScaleTo (activeObject , iTween.Hash("time",0.2f, "easetype", "easeOutBack", "scale", new Vector3(startScaleX, startScaleY, startScaleZ)));
		Invoke("ClickAction", 0.2f);
	}
	
	/// <summary>
	/// Clearing whileClicking here is what reopens the button to touches and navigation.
	/// </summary>
	void ClickAction () {
		control.Invoke (methodName, 0f);
		whileClicking = false;
	}
	
	IEnumerator ShowButton ()
	{
		activeMat.color = new Color (0.7f, 0.7f, 0.7f);
		yield return new WaitForSeconds(0.15f);
		activeMat.color = new Color (1, 1, 1);
	}

	/// <summary>
	/// Navigation
	/// </summary>
	public int priority = 1;
	
	void OnEnable()
	{
		NavigationManager.RegisterItem(this);
	}
	
	void OnDisable()
	{
		NavigationManager.DeregisterItem(this);
	}
	
	public virtual void NaviSelect()
	{
	}
	
	public void NaviDeselect()
	{
	}
	
	/// <summary>
	/// Skips the animation and the ButtonController lock that a touch applies.
	/// </summary>
	public void NaviAccept()
	{
		ClickAction ();
	}
	
	public bool IsNaviSelectable()
	{
		return ButtonController.instance.btnEnabled && whileClicking == false && gameObject.activeSelf;
	}
	
	public Vector2 GetNaviPosition()
	{
		return transform.position;
	}

	public int GetNaviPriority()
	{
		return priority;
	}
}
