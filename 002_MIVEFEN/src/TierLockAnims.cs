/*
 * Plays a tier-unlock animation, started through the TierUnlockSeq coroutine. It first calls
 * TierUnlock, whose iTween completion callbacks chain the lock pop, shrink, open-lock swap with
 * particle burst, emblem pulse and lock fade. Then, in half-second steps, it fades the locked
 * texts, moves and shrinks the emblem, fades the star and the locked objects, and fades in the
 * unlocked texts. The fades run as separate coroutines started by name, so the sequence never
 * waits for them to finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TierLockAnims : MonoBehaviour {

    public GameObject tier;
    public GameObject tierEmblem;
    public GameObject lock_group;
    public GameObject lockSmall;
    public GameObject lockSmallOpen;
    public GameObject particleUnlock;
    public GameObject tierStar;
    public GameObject[] tierLockedObj;
    public GameObject[] tierLockedTexts = new GameObject[2];
    public GameObject[] tierUnlockedTexts = new GameObject[2];

    void Start() {

    }

    /// <summary>
    /// Must be run with StartCoroutine. One frame plus 0.5 + 0.5 + 1.0 s passes before the unlocked
    /// texts begin, while the earlier fades keep running beside it.
    /// </summary>
    public IEnumerator TierUnlockSeq() {
        yield return null;

        TierUnlock();

        yield return new WaitForSeconds(0.5f); //0.5s
        StartCoroutine("TierLockedTextsDissolve");

        yield return new WaitForSeconds(0.5f); //0.5s
        TierEmblemMoveUp();

        StartCoroutine("TierStarFadeOut");
        StartCoroutine("TierLockedObjFadeOut");

        yield return new WaitForSeconds(1.0f); //1s
        StartCoroutine("TierUnlockedTextsAppear");
    }

    void TierEmblemMoveUp() {
        // Both tweens last 1.5 s with the same easing, so position and scale finish together; the
        // move targets local position (0, 200, 0).
        iTween.MoveTo(tierEmblem, iTween.Hash("time", 1.5f, "easetype", "easeInOutQuart", "islocal", true, "position", new Vector3(0, 200, 0)));
        iTween.ScaleTo(tierEmblem, iTween.Hash("time", 1.5f, "easetype", "easeInOutQuart", "scale", new Vector3(0.8f, 0.8f, 1.0f)));
    }

    IEnumerator TierStarFadeOut() {
        yield return null;

        // Alpha drops by 0.18 every 0.1 s: 0.82, 0.64, 0.46, 0.28, 0.10, then -0.08, which ends
        // the loop after six steps, about 0.6 s.
        float alphaStar = 1;
        while (alphaStar > 0) {

            yield return new WaitForSeconds(0.1f);
            alphaStar -= 0.18f;
            // Renderer.material gives this renderer its own material instance, so the fade does
            // not touch other objects that share the asset.
            tierStar.GetComponent<Renderer>().material.color = new Vector4(1, 1, 1, alphaStar);
        }
    }

    IEnumerator TierLockedObjFadeOut() {
        yield return null;

        float alphaLObj = 1;
        int o;
        while (alphaLObj > 0) {

            yield return new WaitForSeconds(0.1f);
            alphaLObj -= 0.18f;
            for (o = 0; o < tierLockedObj.Length; o++) {
                // Every locked object gets the same alpha on each step, so each entry needs a
                // Renderer.
                tierLockedObj[o].GetComponent<Renderer>().material.color = new Vector4(1, 1, 1, alphaLObj);
            }
        }
    }

    IEnumerator TierLockedTextsDissolve() {
        yield return null;

        int i = 0;
        for (i = 0; i < tierLockedTexts.Length; i++) {
            // Delays accumulate: text 0 starts at once and text 1 starts 0.05 s later; a third
            // would start 0.1 s after that.
            yield return new WaitForSeconds(i * 0.05f);
            Coroutine c = StartCoroutine(TierTextFadeOut(i));
        }
    }

    IEnumerator TierTextFadeOut(int i) {
        yield return null;

        float textAlpha = 1;
        while (textAlpha > 0) {
            yield return null;

            // Frame-rate independent at 1.8 per second, so a text goes from 1 to 0 in about 0.56 s
            // and is left black.
            textAlpha = textAlpha - Time.deltaTime * 1.8f;

            tierLockedTexts[i].GetComponent<TextMesh>().color = new Vector4(0, 0, 0, textAlpha);
        }
    }

    IEnumerator TierUnlockedTextsAppear() {
        yield return null;

        for (int i = 0; i < tierUnlockedTexts.Length; i++) {
            yield return new WaitForSeconds(i * 0.05f);
            Coroutine c = StartCoroutine(TierTextFadeIn(i));
        }
    }

    IEnumerator TierTextFadeIn(int i) {
        yield return null;

        float textAlpha = 0;
        while (textAlpha < 1) {
            yield return null;

            // Mirrors the fade-out over the same 0.56 s; the last step can leave alpha slightly
            // above 1.
            textAlpha = textAlpha + Time.deltaTime * 1.8f;

            tierUnlockedTexts[i].GetComponent<TextMesh>().color = new Vector4(0, 0, 0, textAlpha);
        }
    }


//Following Functions are for Tier_Unlock_Animation
    public void TierUnlock() {
        // Shows the closed lock and hides the open one, so each run starts from the locked look.
        lockSmall.SetActive(true);
        lockSmallOpen.SetActive(false);
        // This is the first link of a chain: a 0.2 s pop to 3.9, LockScaleDown's 0.1 s return to
        // 1, then BoomStarParticle. oncompletetarget sends each callback to this object rather
        // than the tweened one.
        iTween.ScaleTo(lock_group, iTween.Hash("time", 0.2f, "easetype", "easeOutBack", "scale", new Vector3(3.9f, 3.9f, 1), "oncomplete", "LockScaleDown", "oncompletetarget", gameObject));
    }
    void LockScaleDown() {
        iTween.ScaleTo(lock_group, iTween.Hash("time", 0.1f, "easetype", "easeOutBack", "scale", new Vector3(1.0f, 1.0f, 1.0f), "oncomplete", "BoomStarParticle", "oncompletetarget", gameObject));
    }

    void BoomStarParticle() {
        // Swaps to the open lock at the moment the lock is back at normal size.
        lockSmall.SetActive(false);
        lockSmallOpen.SetActive(true);
        // A 0.15 s squeeze of the emblem to 0.9; on completion LockAndPinPlate starts the lock
        // fade and the emblem restore together.
        iTween.ScaleTo(tierEmblem, iTween.Hash("time", 0.15f, "easetype", "easeOutBack", "scale", new Vector3(0.9f, 0.9f, 0.9f), "oncomplete", "LockAndPinPlate", "oncompletetarget", gameObject));
        StartCoroutine("BoomParticles");
    }

    void LockAndPinPlate() {
        LockScaleFadeOut();
        PinPlateBack();
    }

    void LockScaleFadeOut() {
        iTween.ScaleTo(lock_group, iTween.Hash("time", 0.7f, "easetype", "easeOutBack", "scale", new Vector3(3.0f, 3.0f, 3.0f)));
        // Resets the tint to opaque white so the fade always starts at full alpha. ColorTo then
        // waits 0.2 s and fades alpha to 0 over 0.3 s, inside the 0.7 s scale-up.
        lockSmallOpen.GetComponent<Renderer>().material.SetColor("_TintColor", new Color(1, 1, 1, 1));
        iTween.ColorTo(lockSmallOpen, iTween.Hash("a", 0f, "delay", 0.2f, "time", 0.3f, "easetype", "linear"));
    }

    void PinPlateBack() {
        iTween.ScaleTo(tierEmblem, iTween.Hash("time", 0.25f, "easetype", "easeOutBack", "scale", new Vector3(1.0f, 1.0f, 1.0f)));
    }

    IEnumerator BoomParticles() {
        yield return null;

        // Deactivating first makes the activation take effect even when the object was left active
        // by an earlier run.
        particleUnlock.SetActive(false);
        particleUnlock.SetActive(true);

        float bTime = 0;
        // Emits at 350 per second until about 0.1 s of frame time has passed, for example roughly
        // six frames at 60 fps, then stops emission.
        while (bTime < 0.1f) {
            yield return null;
            bTime += 1.0f * Time.deltaTime;
            particleUnlock.GetComponent<ParticleSystem>().emissionRate = 350;
        }
        particleUnlock.GetComponent<ParticleSystem>().emissionRate = 0;
    }
}
