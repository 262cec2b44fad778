/*
 * Tints the player car's body material between its base colours and two shades: half brightness in
 * shadow and one and a half times under heli light. Each tint is a coroutine that moves _Color and
 * _DecalColor by a tenth of the base colour per 0.01 s wait until every channel passes its target,
 * then sets the exact target. The coroutines are started and stopped by name, so ExitShadow and
 * ExitHeliLight stop the matching darken or brighten coroutine before starting the return fade,
 * keeping two fades from writing the material at once.
 */
using UnityEngine;
using System.Collections;

public class PlayerCarColor : MonoBehaviour {

	public static PlayerCarColor instance;
	public Material bodyMat;
	/// <summary>
	/// Base colours: every fade scales its target from them and uses a tenth of each channel as its
	/// step, and the Hide fades restore them exactly.
	/// </summary>
	public Color bodyStartColor;
	public Color decalStartColor;
	
	void Awake (){
		instance = this;
	}

	void OnDestroy()
    {
    	instance = null;
        Destroy(gameObject.GetComponent<Rigidbody>());
        Destroy(gameObject.GetComponent<Collider>());
        Destroy(gameObject);
        Destroy(this);
    }

	public void ExitShadow (){
		// Acts only when playerObj.onShadow is already false; otherwise the car keeps its shadow
		// tint.
		if (!GameController.instance.playerObj.onShadow){
			StopCoroutine("ShowShadow");
			StartCoroutine("HideShadow");
		}
	}

	public void ExitHeliLight (){
		// Acts only when playerObj.inHeliLight is already false.
		if (!GameController.instance.playerObj.inHeliLight){
			StopCoroutine("ShowHeliLight");
			StartCoroutine("HideHeliLight");
		}
	}

	IEnumerator ShowShadow () {
		// Targets are half of each base channel, e.g. base red 0.8 gives 0.4, reached in steps of
		// 0.08.
		Color grayBodyStartColor = new Color (bodyStartColor.r * 0.5f, bodyStartColor.g * 0.5f, bodyStartColor.b * 0.5f);
		Color grayDecalStartColor = new Color (decalStartColor.r * 0.5f, decalStartColor.g * 0.5f, decalStartColor.b * 0.5f);

		// Polls every 0.1 s until bodyMat is assigned; the other fades read bodyMat at once
		// without waiting.
		while (bodyMat == null){
			yield return new WaitForSeconds(0.1f);
		}

		// Working channels start from the material's current colour, so a fade begun part-way
		// continues from where the last one stopped rather than jumping to the base colour.
		float colorR = bodyMat.color.r;
		float colorG = bodyMat.color.g;
		float colorB = bodyMat.color.b;

		float decalColorR = bodyMat.GetColor("_DecalColor").r;
		float decalColorG = bodyMat.GetColor("_DecalColor").g;
		float decalColorB = bodyMat.GetColor("_DecalColor").b;
					
		// The loop runs while any body or decal channel is still above its target; each channel
		// steps only while it is above, so channels finish independently.
		while(bodyMat.color.r > grayBodyStartColor.r || bodyMat.color.g > grayBodyStartColor.g || bodyMat.color.b > grayBodyStartColor.b 
			|| bodyMat.GetColor("_DecalColor").r > grayDecalStartColor.r || bodyMat.GetColor("_DecalColor").g > grayDecalStartColor.g 
			|| bodyMat.GetColor("_DecalColor").b > grayDecalStartColor.b){
			
			if (bodyMat.color.r > grayBodyStartColor.r){
				colorR -= bodyStartColor.r * 0.1f;
			}
			if (bodyMat.color.g > grayBodyStartColor.g){
				colorG -= bodyStartColor.g * 0.1f;
			}
			if (bodyMat.color.b > grayBodyStartColor.b){
				colorB -= bodyStartColor.b * 0.1f;
			}
			if (bodyMat.GetColor("_DecalColor").r > grayDecalStartColor.r){
				decalColorR -= decalStartColor.r * 0.1f;
			}
			if (bodyMat.GetColor("_DecalColor").g > grayDecalStartColor.g){
				decalColorG -= decalStartColor.g * 0.1f;
			}
			if (bodyMat.GetColor("_DecalColor").b > grayDecalStartColor.b){
				decalColorB -= decalStartColor.b * 0.1f;
			}
			
			bodyMat.SetColor("_Color", new Color (colorR, colorG, colorB));
			bodyMat.SetColor("_DecalColor", new Color (decalColorR, decalColorG, decalColorB));
			
			// Because the step is fixed, the last tick can pass the target by up to one step; the
			// SetColor calls after the loop snap it back.
			yield return new WaitForSeconds(0.01f);
		}
		bodyMat.SetColor("_Color", grayBodyStartColor);
		bodyMat.SetColor("_DecalColor", grayDecalStartColor);
		yield return null;
	}


	IEnumerator HideShadow () {
		// Hide fades run back up to the base colours from whatever tint the material currently
		// has.
		float colorR = bodyMat.color.r;
		float colorG = bodyMat.color.g;
		float colorB = bodyMat.color.b;

		float decalColorR = bodyMat.GetColor("_DecalColor").r;
		float decalColorG = bodyMat.GetColor("_DecalColor").g;
		float decalColorB = bodyMat.GetColor("_DecalColor").b;

		while(bodyMat.color.r < bodyStartColor.r || bodyMat.color.g < bodyStartColor.g || bodyMat.color.b < bodyStartColor.b
			|| bodyMat.GetColor("_DecalColor").r < decalStartColor.r || bodyMat.GetColor("_DecalColor").g < decalStartColor.g 
			|| bodyMat.GetColor("_DecalColor").b < decalStartColor.b){
			
			if (bodyMat.color.r < bodyStartColor.r){
				colorR += bodyStartColor.r * 0.1f;
			}
			if (bodyMat.color.g < bodyStartColor.g){
				colorG += bodyStartColor.g * 0.1f;
			}
			if (bodyMat.color.b < bodyStartColor.b){
				colorB += bodyStartColor.b * 0.1f;
			}
			if (bodyMat.GetColor("_DecalColor").r < decalStartColor.r){
				decalColorR += decalStartColor.r * 0.1f;
			}
			if (bodyMat.GetColor("_DecalColor").g < decalStartColor.g){
				decalColorG += decalStartColor.g * 0.1f;
			}
			if (bodyMat.GetColor("_DecalColor").b < decalStartColor.b){
				decalColorB += decalStartColor.b * 0.1f;
			}
			
			bodyMat.SetColor("_Color", new Color (colorR, colorG, colorB));
			bodyMat.SetColor("_DecalColor", new Color (decalColorR, decalColorG, decalColorB));
			
			yield return new WaitForSeconds(0.01f);
		}
		bodyMat.SetColor("_Color", bodyStartColor);
		bodyMat.SetColor("_DecalColor", decalStartColor);
		yield return null;
	}

	IEnumerator ShowHeliLight () {
		// Targets are 1.5 times each base channel, e.g. 0.8 becomes 1.2; Color values are not
		// clamped, so channels above 1 are kept.
		Color lightBodyStartColor = new Color (bodyStartColor.r * 1.5f, bodyStartColor.g * 1.5f, bodyStartColor.b * 1.5f);
		Color lightDecalStartColor = new Color (decalStartColor.r * 1.5f, decalStartColor.g * 1.5f, decalStartColor.b * 1.5f);

		float colorR = bodyMat.color.r;
		float colorG = bodyMat.color.g;
		float colorB = bodyMat.color.b;

		float decalColorR = bodyMat.GetColor("_DecalColor").r;
		float decalColorG = bodyMat.GetColor("_DecalColor").g;
		float decalColorB = bodyMat.GetColor("_DecalColor").b;
					
		while(bodyMat.color.r < lightBodyStartColor.r || bodyMat.color.g < lightBodyStartColor.g || bodyMat.color.b < lightBodyStartColor.b 
			|| bodyMat.GetColor("_DecalColor").r < lightDecalStartColor.r || bodyMat.GetColor("_DecalColor").g < lightDecalStartColor.g 
			|| bodyMat.GetColor("_DecalColor").b < lightDecalStartColor.b){
			
			if (bodyMat.color.r < lightBodyStartColor.r){
				colorR += bodyStartColor.r * 0.1f;
			}
			if (bodyMat.color.g < lightBodyStartColor.g){
				colorG += bodyStartColor.g * 0.1f;
			}
			if (bodyMat.color.b < lightBodyStartColor.b){
				colorB += bodyStartColor.b * 0.1f;
			}
			if (bodyMat.GetColor("_DecalColor").r < lightDecalStartColor.r){
				decalColorR += decalStartColor.r * 0.1f;
			}
			if (bodyMat.GetColor("_DecalColor").g < lightDecalStartColor.g){
				decalColorG += decalStartColor.g * 0.1f;
			}
			if (bodyMat.GetColor("_DecalColor").b < lightDecalStartColor.b){
				decalColorB += decalStartColor.b * 0.1f;
			}
			
			bodyMat.SetColor("_Color", new Color (colorR, colorG, colorB));
			bodyMat.SetColor("_DecalColor", new Color (decalColorR, decalColorG, decalColorB));
			
			yield return new WaitForSeconds(0.01f);
		}
		bodyMat.SetColor("_Color", lightBodyStartColor);
		bodyMat.SetColor("_DecalColor", lightDecalStartColor);
		yield return null;
	}


	IEnumerator HideHeliLight () {
		float colorR = bodyMat.color.r;
		float colorG = bodyMat.color.g;
		float colorB = bodyMat.color.b;

		float decalColorR = bodyMat.GetColor("_DecalColor").r;
		float decalColorG = bodyMat.GetColor("_DecalColor").g;
		float decalColorB = bodyMat.GetColor("_DecalColor").b;

		// Mirrors the shadow fade in reverse: channels step down by a tenth of base while above
		// it.
		while(bodyMat.color.r > bodyStartColor.r || bodyMat.color.g > bodyStartColor.g || bodyMat.color.b > bodyStartColor.b
			|| bodyMat.GetColor("_DecalColor").r > decalStartColor.r || bodyMat.GetColor("_DecalColor").g > decalStartColor.g 
			|| bodyMat.GetColor("_DecalColor").b > decalStartColor.b){
			
			if (bodyMat.color.r > bodyStartColor.r){
				colorR -= bodyStartColor.r * 0.1f;
			}
			if (bodyMat.color.g > bodyStartColor.g){
				colorG -= bodyStartColor.g * 0.1f;
			}
			if (bodyMat.color.b > bodyStartColor.b){
				colorB -= bodyStartColor.b * 0.1f;
			}
			if (bodyMat.GetColor("_DecalColor").r > decalStartColor.r){
				decalColorR -= decalStartColor.r * 0.1f;
			}
			if (bodyMat.GetColor("_DecalColor").g > decalStartColor.g){
				decalColorG -= decalStartColor.g * 0.1f;
			}
			if (bodyMat.GetColor("_DecalColor").b > decalStartColor.b){
				decalColorB -= decalStartColor.b * 0.1f;
			}
			
			bodyMat.SetColor("_Color", new Color (colorR, colorG, colorB));
			bodyMat.SetColor("_DecalColor", new Color (decalColorR, decalColorG, decalColorB));
			
			yield return new WaitForSeconds(0.01f);
		}
		bodyMat.SetColor("_Color", bodyStartColor);
		bodyMat.SetColor("_DecalColor", decalStartColor);
		// Clears playerObj.inHeliLight once the colour is fully back to base.
		GameController.instance.playerObj.inHeliLight = false;
		yield return null;
	}
}
