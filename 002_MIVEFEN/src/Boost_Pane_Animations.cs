/*
 * Animates the boost panel's lottery. RandomClick squashes the random button, and that tween's
 * completion calls LotterySpring, which calls BoostHit to tween iTweenNumber from 100 to a target
 * picked by the boost number. Every frame Update reduces that value modulo 100 into newNumber, and
 * ScaleAndGlow maps it onto four overlapping windows so each boost's ring and icon brighten and
 * grow in turn, sweeping the panel several times before settling on the chosen boost. The tween's
 * completion calls WinnerAnim, which pops the winner's rings and icon, bursts its particles for
 * one second and slides its material's _Progress value. SelectBoost plays the same pop for a
 * 1-based number without the sweep, StopAnims cuts a running lottery short into it, and
 * CircleScaleReset returns everything to rest; skalaOn switches the glow on for the sweep only.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class Boost_Pane_Animations : MonoBehaviour {
	/// <summary>
	/// Ring that only RandomBtnCircle scales, down to zero.
	/// </summary>
	public GameObject selectCircleB5;
	/// <summary>
	/// Highlight rings, one per boost; index 0–3 matches the boost numbers 1–4 used by RandomClick
	/// and SelectBoost, and the other four-element arrays follow the same order.
	/// </summary>
	public GameObject[] selectCircle = new GameObject[4];
	public GameObject   sfera;
	public GameObject randomBtn;
	public GameObject[] boost = new GameObject[4];
	public GameObject[] particle = new GameObject[4];
	public GameObject[] winCircle = new GameObject[4];
	/// <summary>
	/// Scratch result of LotteryGlow: the current value's position, scaled to 0–100, inside one
	/// ring's window; each of the four calls per frame overwrites it.
	/// </summary>
	private float internalProgress = 0;
	/// <summary>
	/// Set in Start by LottAuto; with lotteryOn true it receives lottRun, which is still 0 at that
	/// point.
	/// </summary>
	[Range(0, 2000)]
	public float   lotteryPercent = 100;
	private bool lotteryOn = true;
	/// <summary>
	/// Lottery counter written by the ValueTo tween started in BoostHit; 100 is its resting start,
	/// and Update reduces it modulo 100 into newNumber every frame.
	/// </summary>
	private float iTweenNumber = 100;
	private float lottRun;
	void  Start (){
		// LotteryRun yields before its first assignment, so when LottAuto runs on the next line
		// lottRun still holds its default 0.
		StartCoroutine("LotteryRun");
		LottAuto();
	
	}
	void  Update (){
		// Rotation, counter reduction and glow all pause while the object referenced by
		// Boosts.instance is inactive.
		if(Boosts.instance.gameObject.activeSelf){
			WinCircleRot();
			ToOneHundred(iTweenNumber);
			ScaleAndGlow();
		}
	}
	/// <summary>
	/// Receives each intermediate value of the ValueTo tween in BoostHit through its onupdate hook.
	/// </summary>
	void tweenOnUpdateCallBack(float newValue) {
		iTweenNumber = newValue;
	}
	/// <summary>
	/// Maps progress (0–100) into this ring's window, so internalProgress runs from 0 at
	/// fromPercent to 100 at toPercent. Below 45 the ring's alpha rises as internalProgress/90 and
	/// the boost grows to about 1.167; from 45 to 55 alpha holds at 0.5; above 55 fadeOut falls
	/// from 100 toward 0, taking alpha from 0.5 and scale from 1.167 back toward 0 and 1. Example:
	/// window 13–62 with progress 37.5 gives (37.5−13)·100/49 = 50, the steady band.
	/// </summary>
	void LotteryGlow (GameObject circle, GameObject boost, float fromPercent, float toPercent, float progress){
		internalProgress = (progress - fromPercent) * (100/ (toPercent - fromPercent));
		if(progress > fromPercent && progress < toPercent){
			if(internalProgress < 45){
				circle.GetComponent<Renderer>().material.SetColor("_TintColor", new Color(1,1,1,  internalProgress / 90));
				boost.transform.localScale = new Vector3(1 + internalProgress / 270, 1 + internalProgress / 270, 1 + internalProgress / 270);
			}else if(internalProgress > 55){
				float fadeOut = 0;
				fadeOut = 100 - (internalProgress-55) * 2.22f;
				circle.GetComponent<Renderer>().material.SetColor("_TintColor", new Color(1,1,1,  fadeOut / 200)); 
				boost.transform.localScale = new Vector3(1 + fadeOut / 600, 1+ fadeOut / 600, 1 + fadeOut / 600);
			}else{
				circle.GetComponent<Renderer>().material.SetColor("_TintColor", new Color(1,1,1, 0.5f)); 
			}
		}else{
			// Outside the window (the bounds themselves count as outside) the ring goes fully
			// transparent, while the boost's scale is left as it was.
			circle.GetComponent<Renderer>().material.SetColor("_TintColor", new Color(1,1,1,  0f));
		}
		
	}
	/// <summary>
	/// After one idle frame it loops endlessly, each frame storing the last frame's duration in
	/// lottRun.
	/// </summary>
	IEnumerator LotteryRun (){
		yield return null;
		lottRun = 0;
		while(true){
			yield return null;
			lottRun = Time.deltaTime;
		}
	}
	/// <summary>
	/// Called from Start; with lotteryOn it copies lottRun, otherwise it fixes lotteryPercent at
	/// 62.5.
	/// </summary>
	void  LottAuto (){
		if(lotteryOn){
			lotteryPercent = lottRun;
		}else{
			lotteryPercent = 62.5f;
		}
	}
	/// <summary>
	/// Shows every ring at the start of a lottery so ScaleAndGlow has all four to fade.
	/// </summary>
	public void  CircleOn (){
		for (int i=0; i<4; i++) {
			selectCircle[i].SetActive(true);
		}
	}
	/// <summary>
	/// Stores someNumber's remainder modulo 100 in newNumber via the fractional part of
	/// someNumber/100: 537.5 gives floor(5.375) = 5, then 0.375·100 = 37.5, while 100 and 200 both
	/// give 0.
	/// </summary>
	void  ToOneHundred (float someNumber){ 
		float wholeNumber = 0;
		wholeNumber = Mathf.Floor(someNumber/100);
		newNumber   = someNumber / 100 - wholeNumber;
		newNumber *= 100;
	}
	/// <summary>
	/// Stops iTween tweens running on this object, including the lottery ValueTo from BoostHit, so
	/// its oncomplete does not reach WinnerAnim, then plays the pick for the boost stored by
	/// RandomClick. SelectBoost indexes particle with boostNum−1, so currentBoost must hold 1–4 by
	/// then.
	/// </summary>
	public void  StopAnims (){
		iTween.Stop(gameObject);
		SelectBoost(currentBoost);
	}
	/// <summary>
	/// 1-based boost number from the last RandomClick; 0 until then.
	/// </summary>
	private int currentBoost = 0;
	/// <summary>
	/// Gates ScaleAndGlow: true from RandomClick until WinnerAnim or SelectBoost clears it.
	/// </summary>
	private bool skalaOn;
	/// <summary>
	/// iTweenNumber reduced to 0–100 by ToOneHundred; LotteryGlow's windows are tested against this
	/// value.
	/// </summary>
	private float newNumber;
	/// <summary>
	/// Starts a lottery that ends on bstNumber (1–4): the caller chooses the result, and the glow
	/// sweep only shows it. The button squash lasts 0.05 s, and its oncomplete calls LotterySpring
	/// on this object with the same number.
	/// </summary>
	public void  RandomClick (int bstNumber){
		skalaOn = true;
		currentBoost = bstNumber;
		CircleOn();
		iTween.ScaleTo(randomBtn, iTween.Hash("time",  0.05f, 
		                                   "easetype", "easeOutBack", 
		                                   "scale",  new Vector3(0.5f, 0.5f, 0.5f),
		                                   "oncomplete", "LotterySpring", 
		                                   "oncompleteparams", bstNumber, 
		                                   "oncompletetarget", gameObject));
 	}
	/// <summary>
	/// Shrinks selectCircleB5 to nothing over 0.4 s with easeInSine.
	/// </summary>
	void  RandomBtnCircle (int bstNumber){
		iTween.ScaleTo(selectCircleB5, iTween.Hash("time",  0.4f, 
		                                   "easetype", "easeInSine", 
		                                         	 "scale",  new Vector3(0, 0, 0)));
	}
	/// <summary>
	/// Springs the random button back to full size while the counter tween starts. BoostHit sets
	/// iTweenNumber to 100 before its ValueTo, and this method then sets 200; ToOneHundred turns
	/// either value into 0, and the tween's first update replaces it.
	/// </summary>
	void  LotterySpring (int bstNumber){
				iTween.ScaleTo(randomBtn, iTween.Hash("time",  1, 
		                                   "easetype", "easeOutElastic", 
		                                   "scale",  new Vector3(1f, 1f, 1f)));
	
		BoostHit(bstNumber);
		iTweenNumber = 200;
	}
		/// <summary>
		/// Counts iTweenNumber from 100 up to a target chosen by bstNumber over a random 2.0–2.7 s
		/// with easeOutQuad, so newNumber sweeps 0–100 four full times and then slows into the last
		/// part. Example: bstNumber 2 gives 537.5, whose remainder 37.5 sits mid-window 13–62 of
		/// the second ring and outside the other three windows; bstNumber 3 likewise ends at 62.5,
		/// the midpoint of 38–87. winFun is the 0-based index passed on to WinnerAnim.
		/// </summary>
		void  BoostHit (int bstNumber){
		float toPointY = 0;
		float selectTimeBase = Random.Range(0.0f, 7);
		float selectTime = 2 + selectTimeBase/10;
		int winFun = 0;
		// Values other than 1–4 leave toPointY and winFun at 0, so the tween runs down from 100 to
		// 0 and WinnerAnim picks the first boost.
		switch(bstNumber){
		case 1:{toPointY = 512.5f; winFun = 0;  break;}
	   	case 2:{winFun = 1;     toPointY = 537.5f; break;}
		case 3:{winFun = 2;     toPointY = 562.5f; break;}    
		case 4:{winFun = 3;     toPointY = 587.5f; break;}
		}
		// Reset first because the hash reads it as the tween's start value.
		iTweenNumber = 100;
		iTween.ValueTo (gameObject, iTween.Hash(
			"from", iTweenNumber,
			"to", toPointY,
			"time", selectTime,
			"oncomplete", "WinnerAnim",
			"oncompleteparams", winFun,
			"oncompletetarget", gameObject,
			"onupdatetarget", gameObject,
			"onupdate", "tweenOnUpdateCallBack",
			"easetype", "easeOutQuad"
			));
	
	}
	/// <summary>
	/// Ends the one-second burst that SelectBoost and WinnerAnim start by setting emission to 20.
	/// </summary>
	IEnumerator  HideParticles (int particleNum){
		yield return new WaitForSeconds(1); 
		particle[particleNum].GetComponent<ParticleSystem>().emissionRate = 0;
	}
	/// <summary>
	/// Plays the winning pop for a 1-based boostNum directly, without a lottery: the glow is
	/// switched off, all rings are hidden, and only the chosen ring is reactivated at alpha 0.5.
	/// Its win ring scales to 1, and its select ring goes to 0.77 and then to 0.6 after 1 s. The
	/// boost icon tweens to 1.4 over 2 s, with a tween back to 1 delayed by 1 s. The four cases
	/// differ only in the array index.
	/// </summary>
	public void  SelectBoost (int boostNum){
		skalaOn = false;
		for (int i=0; i<4; i++) {
			selectCircle[i].SetActive(false);
		}		
		// Particles are triggered before the switch, so boostNum must already be 1–4 here.
		particle[boostNum-1].GetComponent<ParticleSystem>().emissionRate = 20;
		StartCoroutine(HideParticles(boostNum-1));
		switch (boostNum){
			case 1:
			{
				selectCircle[0].SetActive(true);
				selectCircle[0].GetComponent<Renderer>().material.SetColor("_TintColor", new Color(1,1,1,  0.5f)); 
				iTween.ScaleTo(winCircle[0], iTween.Hash("time",  0.35f, 
			                                       "easetype", "easeOutElastic", 
			                                       "scale",  new Vector3(1f, 1f, 1f)));
				iTween.ScaleTo(selectCircle[0], iTween.Hash("time",  0.35f, 
			                                       "easetype", "easeOutElastic", 
			                                       "scale",  new Vector3(0.77f, 0.77f, 0.77f)));
				iTween.ScaleTo(boost[0], iTween.Hash("time",  2, 
			                                           "easetype", "easeOutElastic", 
			                                           "scale",  new Vector3(1.4f, 1.4f, 1.4f)));
				iTween.ScaleTo(boost[0], iTween.Hash("time",  1, 
			                                           "easetype", "easeOutElastic", 
			                                           "scale",  new Vector3(1f, 1f, 1f),
			                                           "delay", 1f));
				iTween.ScaleTo(selectCircle[0], iTween.Hash("time",  0.35f, 
			                                       "easetype", "easeOutElastic", 
			                                       "scale",  new Vector3(0.6f, 0.6f, 0.6f),
			                                           "delay", 1f));
			break;
			}
			case 2:{
				selectCircle[1].SetActive(true);
				selectCircle[1].GetComponent<Renderer>().material.SetColor("_TintColor", new Color(1,1,1,  0.5f)); 	
				iTween.ScaleTo(winCircle[1], iTween.Hash("time",  0.35f, 
			                                       "easetype", "easeOutElastic", 
			                                       "scale",  new Vector3(1f, 1f, 1f)));
				iTween.ScaleTo(selectCircle[1], iTween.Hash("time",  0.35f, 
			                                       "easetype", "easeOutElastic", 
			                                       "scale",  new Vector3(0.77f, 0.77f, 0.77f)));
				iTween.ScaleTo(boost[1], iTween.Hash("time",  2, 
			                                           "easetype", "easeOutElastic", 
			                                           "scale",  new Vector3(1.4f, 1.4f, 1.4f)));
				iTween.ScaleTo(boost[1], iTween.Hash("time",  1, 
			                                           "easetype", "easeOutElastic", 
			                                           "scale",  new Vector3(1f, 1f, 1f),
			                                           "delay", 1f));
				iTween.ScaleTo(selectCircle[1], iTween.Hash("time",  0.35f, 
			                                       "easetype", "easeOutElastic", 
			                                       "scale",  new Vector3(0.6f, 0.6f, 0.6f),
			                                           "delay", 1f));
			break;
			}
			case 3:{
				selectCircle[2].SetActive(true);
				selectCircle[2].GetComponent<Renderer>().material.SetColor("_TintColor", new Color(1,1,1,  0.5f)); 
				iTween.ScaleTo(winCircle[2], iTween.Hash("time",  0.35f, 
			                                       "easetype", "easeOutElastic", 
			                                       "scale",  new Vector3(1f, 1f, 1f)));
				iTween.ScaleTo(selectCircle[2], iTween.Hash("time",  0.35f, 
			                                       "easetype", "easeOutElastic", 
			                                       "scale",  new Vector3(0.77f, 0.77f, 0.77f)));
				iTween.ScaleTo(boost[2], iTween.Hash("time",  2, 
			                                           "easetype", "easeOutElastic", 
			                                           "scale",  new Vector3(1.4f, 1.4f, 1.4f)));
				iTween.ScaleTo(boost[2], iTween.Hash("time",  1, 
			                                           "easetype", "easeOutElastic", 
			                                           "scale",  new Vector3(1f, 1f, 1f),
			                                           "delay", 1f));
				iTween.ScaleTo(selectCircle[2], iTween.Hash("time",  0.35f, 
			                                       "easetype", "easeOutElastic", 
			                                       "scale",  new Vector3(0.6f, 0.6f, 0.6f),
			                                           "delay", 1f));
				break;
			}
			case 4:{
				selectCircle[3].SetActive(true);
				selectCircle[3].GetComponent<Renderer>().material.SetColor("_TintColor", new Color(1,1,1,  0.5f)); 
				iTween.ScaleTo(winCircle[3], iTween.Hash("time",  0.35f, 
			                                       "easetype", "easeOutElastic", 
			                                       "scale",  new Vector3(1f, 1f, 1f)));
				iTween.ScaleTo(selectCircle[3], iTween.Hash("time",  0.35f, 
			                                       "easetype", "easeOutElastic", 
			                                       "scale",  new Vector3(0.77f, 0.77f, 0.77f)));
				iTween.ScaleTo(boost[3], iTween.Hash("time",  2, 
			                                           "easetype", "easeOutElastic", 
			                                           "scale",  new Vector3(1.4f, 1.4f, 1.4f)));
				iTween.ScaleTo(boost[3], iTween.Hash("time",  1, 
			                                           "easetype", "easeOutElastic", 
			                                           "scale",  new Vector3(1f, 1f, 1f),
			                                           "delay", 1f));
				iTween.ScaleTo(selectCircle[3], iTween.Hash("time",  0.35f, 
			                                       "easetype", "easeOutElastic", 
			                                       "scale",  new Vector3(0.6f, 0.6f, 0.6f),
			                                           "delay", 1f));
			break;
			}
		}
		
	}
	/// <summary>
	/// Reached from the lottery ValueTo's oncomplete with a 0-based index. It runs the same ring
	/// and icon pop as SelectBoost without changing ring visibility or tint, bursts particles, then
	/// slides that boost material's _Progress over 0.7 s between a per-boost pair of values.
	/// </summary>
	void  WinnerAnim (int selWin){
		skalaOn = false;
		iTween.ScaleTo(winCircle[selWin], iTween.Hash("time",  0.35f, 
		                                   "easetype", "easeOutElastic", 
		                                   "scale",  new Vector3(1f, 1f, 1f)));
		iTween.ScaleTo(selectCircle[selWin], iTween.Hash("time",  0.35f, 
		                                   "easetype", "easeOutElastic", 
		                                   "scale",  new Vector3(0.77f, 0.77f, 0.77f)));
		iTween.ScaleTo(boost[selWin], iTween.Hash("time",  2, 
		                                   "easetype", "easeOutElastic", 
		                                   "scale",  new Vector3(1.4f, 1.4f, 1.4f)));
		iTween.ScaleTo(boost[selWin], iTween.Hash("time",  1, 
		                                   "easetype", "easeOutElastic", 
		                                   "scale",  new Vector3(1f, 1f, 1f),
		                                   "delay", 1f));
		iTween.ScaleTo(selectCircle[selWin], iTween.Hash("time",  0.35f, 
		                                   "easetype", "easeOutElastic", 
		                                   "scale",  new Vector3(0.6f, 0.6f, 0.6f),
		                                   "delay", 1f));
		particle[selWin].GetComponent<ParticleSystem>().emissionRate = 20;
		StartCoroutine(HideParticles(selWin));
		
		// Each case gives ValueMover a different start and end, and the lambda writes every step
		// into that boost's material.
		switch(selWin){
			case 0:{
			StartCoroutine(ValueMover(-0.08f,-0.28f, .7f, (float a) =>{
				boost[0].GetComponent<Renderer>().material.SetFloat("_Progress", a);
			}));
		
			break;}
			case 1:{
				StartCoroutine(ValueMover(0.05f,-0.16f, .7f, (float a) =>{
				boost[1].GetComponent<Renderer>().material.SetFloat("_Progress", a);
			}));
				break;
			}
			case 2:{
				StartCoroutine(ValueMover(-0.53f,-0.71f, .7f, (float a) =>{
				boost[2].GetComponent<Renderer>().material.SetFloat("_Progress", a);
			}));
				break;
			}
			case 3:{
				StartCoroutine(ValueMover(0.42f,0.22f, .7f, (float a) =>{
				boost[3].GetComponent<Renderer>().material.SetFloat("_Progress", a);
			}));
				break;
			}
		}
	}
	/// <summary>
	/// Returns the panel to rest: the counter goes back to 100 (newNumber 0), icons to scale 1 and
	/// win rings to 0, select rings are hidden and tweened to 0.7, and all particle emission stops.
	/// </summary>
	void  CircleScaleReset (){
	
		iTweenNumber = 100;	
		for (int i=0; i<4; i++) {
			iTween.ScaleTo(boost[i], iTween.Hash("time",  0.35f, 
		                                   "easetype", "easeOutElastic", 
		                                   "scale",  new Vector3(1, 1, 1)));
			iTween.ScaleTo(winCircle[i], iTween.Hash("time",  0.35f, 
		                                   "easetype", "easeOutElastic", 
		                                   "scale",  new Vector3(0, 0, 0)));
			selectCircle[i].SetActive(false);
			iTween.ScaleTo(selectCircle[i], iTween.Hash("time",  0.35f, 
		                                   "easetype", "easeOutElastic", 
		                                   "scale",  new Vector3(0.7f, 0.7f, 0.7f)));
			particle[i].GetComponent<ParticleSystem>().emissionRate = 0;
		}
	}
	/// <summary>
	/// Counter-rotates the rings about z, select rings at 30°/s and win rings at −45°/s; scaling by
	/// Time.deltaTime keeps the speed independent of frame rate.
	/// </summary>
	void  WinCircleRot (){
		for (int i=0; i<4; i++) {
			selectCircle[i].transform.Rotate(0, 0, 30*Time.deltaTime);
			winCircle[i].transform.Rotate(0, 0, -45*Time.deltaTime);
		}
	}
	/// <summary>
	/// The four windows 0–37, 13–62, 38–87 and 63–100 overlap, so as newNumber climbs the next ring
	/// starts to brighten before the previous one has faded. Without skalaOn the rings keep
	/// whatever tint and scale the last call left.
	/// </summary>
	void  ScaleAndGlow (){
		if(skalaOn){
		LotteryGlow(selectCircle[0], boost[0], 0, 37, newNumber);
		LotteryGlow(selectCircle[1], boost[1], 13, 62, newNumber);
		LotteryGlow(selectCircle[2], boost[2], 38, 87, newNumber);
		LotteryGlow(selectCircle[3], boost[3], 63, 100, newNumber);
		}
	}
	/// <summary>
	/// Moves linearly from fromValue toward toValue over AnimDuration seconds, passing each value
	/// to toMove. After one idle frame it adds Time.deltaTime·|difference|/AnimDuration to progress
	/// each frame; for −0.08 to −0.28 over 0.7 s that is 0.2857 per second, about 0.0048 per frame
	/// at 60 fps. Equal values never enter the loop, so toMove is never called.
	/// </summary>
	IEnumerator ValueMover( float fromValue, float toValue, float AnimDuration, System.Action<float> toMove)
	{
		var sign = 1f;
		var progress = 0f;
		var valueToMove = Mathf.Abs(fromValue - toValue);
		yield return null;
		if(fromValue < toValue)
		{
			sign = 1;
		}else{
			sign = -1;
		}

		while(progress < valueToMove)
		{
			yield return null;
			progress += Time.deltaTime * (valueToMove / AnimDuration);
			var newValue = (progress * sign) + fromValue;
			// With a null callback the timing still runs but nothing is set.
			if(toMove != null)
			{
				toMove(newValue);
			}
			
		}
	}
	/// <summary>
	/// Uses the same timing as ValueMover, but writes the moving value straight to boost[0]'s
	/// _Progress each frame.
	/// </summary>
	IEnumerator ValueAdd( float valToMove, float fromValue, float toValue, float AnimDuration)
	{
		
		var sign = 1f;
		var progress = 0f;
		var valueToMove = Mathf.Abs(fromValue - toValue);
		var MatFinal = new Material[boost.Length];
		for (int i =0; i< boost.Length; i++) {	
			MatFinal[i] = boost[i].GetComponent<Renderer>().material;
		}
		yield return null;
		if(fromValue < toValue)
		{
			sign = 1;
		}else{
			sign = -1;
		}
		while(progress < valueToMove)
		{
			yield return null;
			progress += Time.deltaTime * (valueToMove / AnimDuration);
			valToMove = (progress * sign) + fromValue;
			boost[0].GetComponent<Renderer>().material.SetFloat("_Progress", valToMove);
		}
	}
}
