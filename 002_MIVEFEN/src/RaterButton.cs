/*
 * Turns a mouse press into a short shrink-and-restore animation and then calls a named method on
 * the control component; keyboard or pad navigation calls it directly. The whileClicking flag
 * spans the whole sequence: it blocks repeat presses and hides the button from navigation until
 * the call is made.
 */
using UnityEngine;
using System.Collections;
using MIVEFEN.ExtendedInput.Navigation;

public class RaterButton : MonoBehaviour, INavigatable
{
	public MonoBehaviour control; // control to call
	public string methodName; // method to call on control
	public bool showClick = false;
    public SpriteRenderer activeMat;
	public GameObject activeObject;

	/// <summary>
	/// True from the press until ClickAction runs.
	/// </summary>
	bool whileClicking = false;
	float startScaleX;
	float startScaleY;
	float startScaleZ;
	public int priority = 1;


	void OnMouseDown()
	{
		if (activeObject == null) {
			activeObject = gameObject;
			}
		
		// The scale is captured only when idle, so a press during the animation never records an
		// already shrunk size.
		if (!whileClicking) {
			startScaleX = activeObject.transform.localScale.x;
			startScaleY = activeObject.transform.localScale.y;
			startScaleZ = activeObject.transform.localScale.z;
		}
		if (showClick && !whileClicking) {
			whileClicking = true;
			StartCoroutine(ShowButton());
			// Shrinks to 90% in 0.05 s. iTween then sends SilverBtn to this object as its
			// completion message.
			iTween.ScaleTo(activeObject, iTween.Hash("time", 0.05f, 
						"easetype", "easeOutBack", 
						"scale", new Vector3(startScaleX*0.9f, startScaleY*0.9f, startScaleZ*0.9f), 
						"oncomplete",  "SilverBtn", "oncompletetarget", gameObject));
			} else if (!whileClicking){
			whileClicking = true;
			iTween.ScaleTo(activeObject, iTween.Hash("time", 0.05f, 
						"easetype", "easeOutBack", 
						"scale", new Vector3(startScaleX*0.9f, startScaleY*0.9f, startScaleZ*0.9f), 
						"oncomplete", "SilverBtn", "oncompletetarget", gameObject));
			}
		
	}

	void SilverBtn() {
		iTween.ScaleTo(activeObject, iTween.Hash("time", 0.2f, 
						"easetype", "easeOutBack", "scale", 
						new Vector3(startScaleX, 
										startScaleY, 
										startScaleZ)));
		// The delay matches the 0.2 s restore, so the action fires once the button is back to full
		// size.
		Invoke("ClickAction", 0.2f);
	}

	void ClickAction() {
		// This schedules the named method on control with no delay.
		control.Invoke(methodName, 0); // call the method on the control
		whileClicking = false;
	}

	IEnumerator ShowButton()
	{
		activeMat.color = new Color(0.7f, 0.7f, 0.7f);
		yield return new WaitForSeconds(0.15f);
		activeMat.color = new Color(1f, 1f, 1f);

	}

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
	
	public void NaviAccept()
	{
		// Navigation skips the animation and runs the action at once.
		ClickAction();
	}
	
	public bool IsNaviSelectable()
	{
		return ButtonController.instance.btnEnabled && !whileClicking && gameObject.activeSelf;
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
