/*
 * Plays a pin's unlock, reset and star animations through iTween tweens whose oncomplete callbacks
 * name further methods on this object, and through coroutines that restart a particle system for a
 * short burst. PinUnlock chains lock pop, plate squash, particle burst, lock fade and empty-star
 * fade-ins while _EffectAmount eases from 1 to 0. PinReset eases it back and hides the lock and
 * stars. starIn adds a full star with a pin bounce.
 */
using UnityEngine;
using System.Collections;

public class PinAnims : MonoBehaviour {

	public GameObject pin;
	public Renderer colorImage;
	public GameObject lock_g;
	public GameObject lockSmall;
	public GameObject lockSmallOpen;
	public GameObject pinCircleImage;
	public GameObject particleUnlock;
	public GameObject pinPlate;
	public GameObject starEmpty1;
	public GameObject starEmpty2;
	public GameObject starEmpty3;
	public GameObject star;
	public GameObject starFullSmall;
	public GameObject starFullSmall2;
	public GameObject starFullSmall3;
	public GameObject starParticle;
	
	void Start () {
	}
	


	/// <summary>
	/// Turns off unlock emission, shrinks the circle image to zero over 0.7 s, and stops the
	/// PinSine and CircleScaleSine coroutines; stopping by name affects only coroutines that were
	/// started with their string name.
	/// </summary>
	public void PinUnActive(){
		particleUnlock.GetComponent <ParticleSystem>().emissionRate=0;
		PinCircleScaleDown();
		StopCoroutine("PinSine");
		StopCoroutine("CircleScaleSine");
	}



	/// <summary>
	/// Timeline from the call: lock_g pops to 1.9 in 0.2 s and settles to 1 in 0.1 s, then the
	/// plate squashes in 0.15 s, so LockAndPinPlate fires near 0.45 s. _EffectAmount fades between
	/// 1.8 and 2.1 s, and PinSinStart runs at 2.5 s.
	/// </summary>
	public void PinUnlock(){
		ColorOn();
		lockSmall.SetActive( true );
		lockSmallOpen.SetActive( false );
		iTween.ScaleTo(lock_g, iTween.Hash("time",0.2f,"easetype","easeOutBack","scale",(new Vector3(1.9f, 1.9f, 1.9f)), "oncomplete", "LockScaleDown", "oncompletetarget", gameObject));
		Invoke("PinSinStart",2.5f);
	}

	/// <summary>
	/// Undoes PinUnlock's end state: _EffectAmount eases back to 1, lock_g returns to unit scale,
	/// the closed small lock shows, and the full stars are hidden while the empty stars become
	/// transparent.
	/// </summary>
	public void PinReset(){
		ColorOff();
		lockSmallOpen.SetActive( true );
		lock_g.transform.localScale = new Vector3(1f,1f,1f);
		lockSmall.SetActive( true );
		starFullSmall.SetActive( false );
		iTween.ColorTo(lockSmallOpen,iTween.Hash("a",1f,"time",0.2f,"easetype","linear"));
		lockSmallOpen.SetActive( false );
		starFullSmall2.SetActive( false );
		starFullSmall3.SetActive( false );
		starEmpty1.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,0f);
		starEmpty2.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,0f);
		starEmpty3.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,0f);
	}

	/// <summary>
	/// After one frame, toggling the object off and on restarts the particle system. Emission then
	/// stays at 350 until about 0.1 s of frame time has passed (roughly six frames at 60 fps), then
	/// drops to 0.
	/// </summary>
	IEnumerator BoomParticles ()
	{
			yield return null;
			particleUnlock.SetActive( false );
			particleUnlock.SetActive( true );
			
			for (float is_rand = 0f; is_rand < 0.1f; is_rand += 1f*Time.deltaTime){
				yield return null;
				particleUnlock.GetComponent <ParticleSystem>().emissionRate=350;
			}
			particleUnlock.GetComponent <ParticleSystem>().emissionRate=0;	
	}

	/// <summary>
	/// Empty stars fade in over 0.3 seconds, staggered at 0.5, 0.6 and 0.7 seconds; only the
	/// second star's tween chains to PinScaleUp.
	/// </summary>
	void StarsEmptyOn(){
		
		starEmpty1.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,0f);
		starEmpty2.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,0f);
		starEmpty3.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,0f);
		starEmpty1.SetActive( true );
		starEmpty2.SetActive( true );
		starEmpty3.SetActive( true );
		
		iTween.ValueTo(gameObject,iTween.Hash(
			"from",new Color(1f,1f,1f,0f),
			"to",new Color(1f,1f,1f,1f),
			"time",0.3f,
			"delay",0.5f,
			"onupdate","OnColorUpdatedStar1",
			"easetype","linear"
			));
		
		iTween.ValueTo(gameObject,iTween.Hash(
			"from",new Color(1f,1f,1f,0f),
			"to",new Color(1f,1f,1f,1f),
			"time",0.3f,
			"delay",0.7f,
			"onupdate","OnColorUpdatedStar3",
			"easetype","linear"
			));
		
		iTween.ValueTo(gameObject,iTween.Hash(
			"from",new Color(1f,1f,1f,0f),
			"to",new Color(1f,1f,1f,1f),
			"time",0.3f,
			"delay",0.6f,
			"onupdate","OnColorUpdatedStar2",
			"easetype","linear",
			"oncomplete","PinScaleUp", 
			"oncompletetarget",gameObject
			));
		
	}
	
	void OnColorUpdatedStar1(Color color){
		starEmpty1.GetComponent<SpriteRenderer>().color = color;
	}
	
	void OnColorUpdatedStar2(Color color){
		starEmpty2.GetComponent<SpriteRenderer>().color = color;
	}
	
	void OnColorUpdatedStar3(Color color){
		starEmpty3.GetComponent<SpriteRenderer>().color = color;
	}

	void PinCircleScaleDown(){
		iTween.ScaleTo(pinCircleImage, iTween.Hash("time",0.7f,"easetype","easeInBack","scale",(new Vector3(0f, 0f, 0f))));
	}

	/// <summary>
	/// Eases _EffectAmount from 0 to 1 over 0.3 s with no delay, the reverse of ColorOn.
	/// </summary>
	void ColorOff(){	
		iTween.ValueTo(gameObject,iTween.Hash(
			"from",0f,
			"to",1f,
			"time",0.3f,
			"delay",0f,
			"onupdate","OffColor",
			"easetype","linear"
			));
	}
	
	void OffColor(float value){
		colorImage.GetComponent<Renderer>().material.SetFloat("_EffectAmount", value);
	}
	
	void ColorOn(){	
		iTween.ValueTo(gameObject,iTween.Hash(
			"from",1f,
			"to",0f,
			"time",0.3f,
			"delay",1.8f,
			"onupdate","OnColor",
			"easetype","linear"
			));
	}
	
	void OnColor(float value){
		colorImage.GetComponent<Renderer>().material.SetFloat("_EffectAmount", value);
	}
	
	IEnumerator BoomStarParticles ()
	{
		yield return null;
		starParticle.SetActive( false );
		starParticle.SetActive( true );
		for (float is_rand = 0f; is_rand < 0.1f; is_rand += 1f*Time.deltaTime){
			yield return null;
			starParticle.GetComponent<ParticleSystem>().emissionRate=350;
		}
		starParticle.GetComponent<ParticleSystem>().emissionRate=0;	
		
	}

	/// <summary>
	/// The star starts transparent at 50 times its size and elastically shrinks to 1 over 0.45 s.
	/// Its alpha reaches 1 in 0.15 s, and at that point BoomStarParticles bursts while the pin
	/// bounce runs alongside.
	/// </summary>
	public void starIn(){
		starFullSmall.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,0f);
		starFullSmall.transform.localScale = new Vector3(50f,50f,50f);
		starFullSmall.SetActive( true );
		iTween.ScaleTo(starFullSmall, iTween.Hash("time",0.45f,"easetype","easeOutElastic","scale",(new Vector3(1f, 1f, 1f))));
		PinStarInBackOut();
		iTween.ValueTo(gameObject,iTween.Hash(
			"from",new Color(1f,1f,1f,0f),
			"to",new Color(1f,1f,1f,1f),
			"time",0.15f,
			"easetype","linear",
			"onupdate","StarAlphaUpdate", 
			"oncomplete","BoomStarParticles", 
			"oncompletetarget",gameObject
			));
	}
	
	void StarAlphaUpdate(Color color){
		starFullSmall.GetComponent<SpriteRenderer>().color = color;
	}
	
	/// <summary>
	/// After 0.2 s the pin grows to 1.05 over 0.15 s, then PinStarInBackIn springs it to 1.2, which
	/// leaves the pin at 1.2 scale rather than 1.
	/// </summary>
	void PinStarInBackOut(){
		iTween.ScaleTo(pin, iTween.Hash("time",0.15f,"easetype","easeOutQuad","scale",(new Vector3(1.05f, 1.05f, 1.05f)), "delay", 0.2f, "oncomplete", "PinStarInBackIn", "oncompletetarget", gameObject));
	}
	
	void PinStarInBackIn(){
		iTween.ScaleTo(pin, iTween.Hash("time",0.45f,"easetype","easeOutElastic","scale",(new Vector3(1.2f, 1.2f, 1.2f))));
	}

	void LockScaleDown(){
		iTween.ScaleTo(lock_g, iTween.Hash("time",0.1f,"easetype","easeOutBack","scale",(new Vector3(1f, 1f, 1f)), "oncomplete", "BoomStarParticle", "oncompletetarget", gameObject));	
	}

	/// <summary>
	/// Swaps the closed small lock for the open one just as the lock settles, squashes the plate to
	/// 0.9, and fires the unlock burst at the same time.
	/// </summary>
	void BoomStarParticle(){
		lockSmall.SetActive( false );
		lockSmallOpen.SetActive( true );
		iTween.ScaleTo(pinPlate, iTween.Hash("time",0.15f,"easetype","easeOutBack","scale",(new Vector3(0.9f, 0.9f, 0.9f)), "oncomplete", "LockAndPinPlate", "oncompletetarget", gameObject));	
		StartCoroutine("BoomParticles");
	}
	
	/// <summary>
	/// lock_g swells to 3 over 0.7 s while the open lock fades out between 0.2 and 0.5 s, and the
	/// empty stars start their staggered fade-in at the same moment.
	/// </summary>
	void LockScaleFadeOut(){
		iTween.ScaleTo(lock_g, iTween.Hash("time",0.7f,"easetype","easeOutBack","scale",(new Vector3(3f, 3f, 3f))));
		lockSmallOpen.GetComponent<Renderer>().material.SetColor("_TintColor" , new Color(1f,1f,1f,1f));
		iTween.ColorTo(lockSmallOpen,iTween.Hash("a",0f,"delay",0.2f,"time",0.3f,"easetype","linear"));
		StarsEmptyOn();
	}
	
	void PinPlateBack(){
		iTween.ScaleTo(pinPlate, iTween.Hash("time",0.25f,"easetype","easeOutBack","scale",(new Vector3(1f, 1f, 1f))));		
	}
	
	void LockAndPinPlate(){
		LockScaleFadeOut();
		PinPlateBack();
	}
	
}
