/*
 * Plays the animated star reveal: SetStar picks one of three coroutines by index. Each one waits
 * the given delay, pops a check mark through GameCheckIn, shrinks and fades in a large star, and
 * fires a short particle burst and a sound. It then ripples the other stars through scaleClass and
 * sweeps a material's "_Progress" value with ValueMoverShine. Start caches the rays transform and
 * keeps it spinning while the object is active. Calls with different delays can overlap, since
 * each sequence runs as its own coroutine.
 */
using UnityEngine;
using System.Collections;

public class SummaryStar : MonoBehaviour {
	
	/// <summary>
	/// Its ScaleDownPartA and ScaleWavePartA calls drive the scale effects in all three reveal
	/// sequences.
	/// </summary>
	public ScaleClass scaleClass;
	public GameObject StarAnim;
	/// <summary>
	/// 별
	/// </summary>
	public GameObject star1;
	public GameObject gameStarHuge1;
	public GameObject gameStarHugeBg1;
	public GameObject starParticle1;
	public GameObject star2;
	public GameObject gameStarHuge2;
	public GameObject gameStarHugeBg2;
	public GameObject starParticle2;
	public GameObject star3;
	public GameObject gameStarHuge3;
	public GameObject gameStarHugeBg3;
	public GameObject starParticle3;

	/// <summary>
	/// 게임 성공 체크
	/// </summary>
	public GameObject[] gameCheck;

	/// <summary>
	/// 성공 후 빛 모양 갱신
	/// </summary>
	public GameObject raysWheel;
	/// <summary>
	/// Cached in Start so the rotation loop does not fetch the transform every frame.
	/// </summary>
	private Transform raysWheelTr;
	
	void Start(){
		raysWheelTr = raysWheel.transform;	
		StartCoroutine("SumRaysRotation");
	}
	
	/// <summary>
	/// starNum 0, 1 or 2 selects the first, second or third star; any other value starts nothing.
	/// delay is in seconds, waited inside the chosen coroutine.
	/// </summary>
	public void SetStar(int starNum,float delay){
		switch(starNum){
			case 0:
				StartCoroutine(StarInOne(delay));
				break;
			case 1:
				StartCoroutine(StarInTwo(delay));
				break;
			case 2:
				StartCoroutine(StarInThree(delay));
				break;
		}
	}
	
	IEnumerator StarInOne(float delay){
		yield return new WaitForSeconds(delay);
		StartCoroutine(GameCheckIn (0));
		// The scale is reset to 7 by 7 on each reveal, so the star always starts large whatever a
		// previous run left behind.
		gameStarHuge1.transform.localScale = new Vector3(7,7,1);
		scaleClass.ScaleDownPartA(gameStarHuge1);
		// iTween passes each value from 0 to 1 over 0.05 seconds to a StarValueOnUpdate method on
		// gameStarHuge1 itself.
		iTween.ValueTo(gameStarHuge1,iTween.Hash("from",0f,"to",1f,"time",0.05f,"easetype","linear","onupdate","StarValueOnUpdate"));
		yield return new WaitForSeconds(0.12f);
		gameStarHugeBg1.SetActive(false);
		// Emission runs at 800 only for the next 0.07 seconds, then drops to 0, which gives a
		// short burst.
		starParticle1.GetComponent<ParticleSystem>().emissionRate = 800;
		SoundManager.instance.PlayStar();
		scaleClass.ScaleWavePartA(gameStarHugeBg1);
		yield return new WaitForSeconds(0.07f);
		scaleClass.ScaleWavePartA(gameStarHugeBg2);
		starParticle1.GetComponent<ParticleSystem>().emissionRate = 0;
		yield return new WaitForSeconds(0.04f);
		scaleClass.ScaleWavePartA(gameStarHugeBg3);
		// The shine moves from 0.2 down to -0.32, a range of 0.52, over 0.4 seconds.
		StartCoroutine(ValueMoverShine(0.2f,-0.32f,0.4f,(z)=>{
			gameStarHuge1.GetComponent<Renderer>().material.SetFloat("_Progress", z);
		}));
	}
	
	IEnumerator StarInTwo(float delay){
		yield return new WaitForSeconds(delay);
		StartCoroutine(GameCheckIn (1));
		gameStarHuge2.transform.localScale = new Vector3(7,7,1);
		scaleClass.ScaleDownPartA(gameStarHuge2);
		iTween.ValueTo(gameStarHuge2,iTween.Hash("from",0f,"to",1f,"time",0.05f,"easetype","linear","onupdate","StarValueOnUpdate"));
		yield return new WaitForSeconds(0.12f);
		gameStarHugeBg2.SetActive(false);
		starParticle2.GetComponent<ParticleSystem>().emissionRate = 800;
		SoundManager.instance.PlayStar();
		yield return new WaitForSeconds(0.07f);
		scaleClass.ScaleWavePartA(gameStarHuge1);
		starParticle2.GetComponent<ParticleSystem>().emissionRate = 0;
		scaleClass.ScaleWavePartA(gameStarHugeBg3);
		StartCoroutine(ValueMoverShine(0.2f,-0.32f,0.4f,(z)=>{
			gameStarHuge2.GetComponent<Renderer>().material.SetFloat("_Progress", z);
		}));
	}

	IEnumerator StarInThree(float delay){
		yield return new WaitForSeconds(delay);
		StartCoroutine(GameCheckIn (2));
		gameStarHuge3.transform.localScale = new Vector3(7,7,1);
		scaleClass.ScaleDownPartA(gameStarHuge3);
		iTween.ValueTo(gameStarHuge3,iTween.Hash("from",0f,"to",1f,"time",0.05f,"easetype","linear","onupdate","StarValueOnUpdate"));
		yield return new WaitForSeconds(0.12f);
		gameStarHugeBg3.SetActive(false);
		starParticle3.GetComponent<ParticleSystem>().emissionRate = 800;
		SoundManager.instance.PlayStar();
		scaleClass.ScaleWavePartA(gameStarHugeBg3);
		yield return new WaitForSeconds(0.07f);
		scaleClass.ScaleWavePartA(gameStarHuge2);
		starParticle3.GetComponent<ParticleSystem>().emissionRate = 0;
		yield return new WaitForSeconds(0.04f);
		scaleClass.ScaleWavePartA(gameStarHuge1);
		StartCoroutine(ValueMoverShine(0.2f,-0.32f,0.4f,(z)=>{
			gameStarHuge3.GetComponent<Renderer>().material.SetFloat("_Progress", z);
		}));
	}
	//게임 체크 인
	IEnumerator GameCheckIn(int checkNum){
		// In bonus mode the index shifts down by one, so SetStar(1) lights gameCheck[0].
		if (Global.playModeType == Global.PlayModeType.bonus) {
			checkNum -= 1;
		}
		yield return null;		
		// Waiting one frame first means the elastic pop to 0.4 scale starts on the next frame.
		iTween.ScaleTo(gameCheck[checkNum],iTween.Hash("time",0.7f,"scale",new Vector3(0.4f,0.4f,1),"easetype","easeOutElastic"));
		yield return new WaitForSeconds(0.1f);
		// The shine starts 0.1 seconds after the pop begins, while the elastic scale is still
		// running.
		StartCoroutine(ValueMoverShine(0.6f,0.12f,0.4f,(z)=>{
			gameCheck[checkNum].GetComponent<Renderer>().material.SetFloat("_Progress", z);
		}));
	}

	/// <summary>
	/// 시작값(fromValue)에서 끝(toValue) 까지 AnimDuration(몇초동안) 일정한 속도로 이동한다
	/// </summary>
	/// <param name="fromValue">시작값</param>
	/// <param name="toValue">끝값</param>
	/// <param name="AnimDuration">이동하는 애니메이션 시간</param>
	/// <param name="toMove">이동값을 클래스의 public float형 변수에 입력한다</param>
	/// <returns>IEnumerator.</returns>
	IEnumerator ValueMoverShine(float fromValue,float toValue,float AnimDuration,System.Action<float> toMove){
		// The first value is reported one frame after the coroutine starts.
		yield return null;
		float animDirect = 1f;
		float sumTime = 0f;
		// The distance is tracked as a positive amount, and the sign is applied separately through
		// animDirect.
		float animRange = Mathf.Abs(fromValue-toValue);
		float retValue = 0;
		if (fromValue < toValue) {
			animDirect = 1f;
		} else
			animDirect = -1f;
		while(sumTime < animRange){
			// Progress is added at animRange/AnimDuration per second. For example, 0.6 to 0.12
			// over 0.4 seconds gives 1.2 per second.
			sumTime += Time.deltaTime*(animRange/AnimDuration);
			retValue = (sumTime*animDirect)+fromValue;
			// A null callback is allowed; the loop still runs for its full duration.
			if(null != toMove)toMove(retValue);
			yield return null;
		}
	}

	/// <summary>
	/// 성공 그림 화면에 보이면 계속 빛모양을 돌림
	/// </summary>
	IEnumerator SumRaysRotation(){
		float sumRaysZ=0;
		yield return null;
		while(gameObject.activeSelf){
			// Z decreases by 6 degrees per second, so a full turn takes 60 seconds.
			sumRaysZ -= Time.deltaTime*6;
			raysWheelTr.eulerAngles = new Vector3(0,0,sumRaysZ);
			yield return null;
		}
	}
}
