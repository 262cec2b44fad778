/*
 * Floats the object upward at speed units per second and destroys it after timeLife seconds.
 * During the second half of that time, it fades every child renderer's alpha linearly toward zero.
 */
using UnityEngine;

public class FloatingText : MonoBehaviour {

	public float speed;
	public float timeLife;
	public TextMesh textMesh;
	private float time;
	private Renderer[] renderers;
	private Color color;
	private Transform tr;
	void Start () {
		time=timeLife;
		renderers = gameObject.GetComponentsInChildren<Renderer>();
		tr=this.transform;
	}

	void OnDestroy(){
		Destroy(gameObject.GetComponent<Rigidbody>());
		Destroy(gameObject.GetComponent<Collider>());
		Destroy(gameObject);
		Destroy(this);
	}
	
	// Update is called once per frame
	void Update () {
		tr.position=new Vector3(tr.position.x,tr.position.y+speed*Time.deltaTime,tr.position.z);
		time-=Time.deltaTime;
		if(time<=0){
			Destroy(gameObject);
		}
		if(time<=timeLife/2){
			for (int i = 0; i < renderers.Length; i++) {
				color=renderers[i].material.color;
				// Alpha is twice the remaining fraction: with a timeLife of 2 and 0.5 s left,
				// alpha is 0.5.
				color.a=time/timeLife*2;
				renderers[i].material.color = color;
			}
		}
	}

	
}
