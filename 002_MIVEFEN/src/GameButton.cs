/*
 * Runs a button's click on release: a brief iTween shrink-and-restore, then a call by name to
 * methodName on control, with whileClicking blocking re-entry until ClickAction ends the cycle.
 * Buttons not marked touchOnly also take part in controller navigation. Two particular buttons
 * hide the banner and start or stop the pause timer.
 */
using UnityEngine;
using MIVEFEN.ExtendedInput.Navigation;

public class GameButton : Multitouchable, INavigatable {

	public MonoBehaviour control;

	public string methodName;
	public bool showClick;
	public SpriteRenderer activeMat;
	public GameObject activeObject;

	private GameObject fakeObject;
	private bool whileClicking;

	public bool scale = true;
	public int priority = 1;

	public bool touchOnly;

	public bool selectable = true;

	/// <summary>
	/// Static, so the pause icon and the down_belt button, as separate instances, share one value.
	/// </summary>
	public static int pauseNum=1;
	

	public override void OnTouchUp() {

		Debug.Log("++Gamename=="+this.name);
		Debug.Log("++Gameparentname=="+this.transform.parent.name);

		Debug.Log("++Gamename=="+this.name);
		Debug.Log("++Gameparentname=="+this.transform.parent.name);
			
		// Opening the in-game pause icon sets the shared pauseNum to 0; only then does the down_belt
		// button stop the ad-video pause timer, so it is never stopped without a prior pause.
		if(this.name =="icon_pause" && this.transform.parent.name =="GameInterface")
		{
			pauseNum=0;
			Adunion4Unity.Instance.CloseBanner();

			AdVedioCallBack.Instance.startPauseTimer();

		}
		 if(pauseNum==0 && this.name =="button" && this.transform.parent.name =="down_belt")
		{

			pauseNum=1;
            Adunion4Unity.Instance.CloseBanner();
			
			AdVedioCallBack.Instance.stopPauseTimer();

		}
		// Presses are ignored while an animation runs or while ButtonController has buttons
		// disabled; BtnLock(0.5f) is called before any animation starts.
		if(!whileClicking && ButtonController.instance.btnEnabled){
			ButtonController.instance.BtnLock(0.5f);
			fakeObject = this.gameObject;
			// With no activeObject assigned, the button scales itself.
			if(activeObject == null)
				activeObject = this.gameObject;
			// ScaleTo's oncomplete calls SilverBtn on this object, which restores the scale and
			// then fires ClickAction.
			if(showClick && !whileClicking && scale){
				whileClicking = true;
				ShowButton();
				iTween.ScaleTo(activeObject, iTween.Hash("time", 0.05f, "easetype", "easeOutBack", "scale", new Vector3(0.9f, 0.9f, 0.9f), 
				                                         "oncomplete", "SilverBtn", "ignoretimescale", true,
				                                         "oncompletetarget", gameObject));
			}
			else if(!whileClicking && scale){
				whileClicking = true;
				iTween.ScaleTo(activeObject, iTween.Hash("time", 0.05f, "easetype", "easeOutBack", "scale", new Vector3(0.9f, 0.9f, 0.9f), 
				                                         "ignoretimescale", true, "oncompletetarget", gameObject));
				// A MoveBy of x 0 moves nothing; it only waits 0.15 s before calling SilverBtn.
				iTween.MoveBy(fakeObject, iTween.Hash("time", 0.15f, "easetype", "easeOutBack", "x", 0f, "ignoretimescale", true,
				                                      "oncomplete", "SilverBtn"));
			}
			else if(!scale){
				ClickAction();
			}
			//-----sound in
			if(SoundManager.instance != null)
				SoundManager.instance.PlayButtonSound();
		}
	}
	void SilverBtn(){
		iTween.ScaleTo(activeObject, iTween.Hash("time", 0.2f, "easetype", "easeOutBack", "ignoretimescale", true, "scale", new Vector3(1f, 1f, 1f)));
		iTween.MoveBy(fakeObject, iTween.Hash("time", 0.15f, "easetype", "easeOutBack", "x", 0f, "ignoretimescale", true,
		                                      "oncomplete", "ClickAction"));
	}
	public void ClickAction(){
		Debug.Log("+++gamebutton_clickAction");
		// whileClicking is cleared only here, which re-arms the button.
		control.Invoke(methodName, 0f);
		whileClicking = false;
	}
	
	void ShowButton(){
		activeMat.color = new Color(0.7f, 0.7f, 0.7f);
		// Zero rotation serves as a 0.15 s timer before ShowButton2 restores full colour.
		iTween.RotateBy(fakeObject, iTween.Hash("time", 0.15f, "easetype", "easeOutBack", "x", 0f, "ignoretimescale", true, "oncomplete", "ShowButton2"));
	}
	void ShowButton2(){
		activeMat.color = new Color(1, 1, 1);
	}

	void OnEnable(){
		if(!touchOnly) {
			NavigationManager.RegisterItem(this);
		}
	}

	void OnDisable(){
		if(!touchOnly) {
			NavigationManager.DeregisterItem(this);
		}
	}

	//Navigatable
    public virtual void NaviSelect() {}   
	public void NaviDeselect() {}

	/// <summary>
	/// Accepting by navigation takes the same path as a tap release, including the pause handling
	/// and the lock.
	/// </summary>
	public void NaviAccept() {
		this.OnTouchUp();
	}

	public bool IsNaviSelectable() {
		return ButtonController.instance.btnEnabled && selectable;
	}

	/// <summary>
	/// The offset from GameInterface places buttons in that interface's space for navigation.
	/// </summary>
	public Vector2 GetNaviPosition() {
		return (this.transform.position - GameInterface.instance.transform.position);
	}

	public int GetNaviPriority() {
		return priority;
	}
}
