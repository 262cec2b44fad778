/*
 * Sets this object's SpriteRenderer alpha to each value it receives, keeping the red, green and
 * blue channels unchanged.
 */
using UnityEngine;

public class SymmaryStarClass : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
		
	}
	
	
	
	public void StarValueOnUpdate(float value){
		transform.gameObject.GetComponent<SpriteRenderer>().color= new Color(transform.gameObject.GetComponent<SpriteRenderer>().color.r,transform.gameObject.GetComponent<SpriteRenderer>().color.g,transform.gameObject.GetComponent<SpriteRenderer>().color.b,value);
	}
}
