/*
 * Spins a material's texture each frame by passing a Z-axis rotation matrix, mirrored in Y, to the
 * shader's "_Rotation" property.
 */
using UnityEngine;

public class SetRotation : MonoBehaviour {
	
	public float speed = 2;
	public int angle;
	
	Quaternion rot;
	float startValue;
	Matrix4x4 m;
	
	void Start () {
	
	}
	
	
	void Update () {
	
		if (GameController.instance != null && !GameController.instance.isPaused) {
			// The angle advances only while a GameController exists and is unpaused. At speed 2
			// and timeScale 1 it grows 0.02 per frame, turning 0.04 degrees.
			startValue += speed/100*Time.timeScale;
		}

		rot = Quaternion.Euler(0, 0, startValue*2);
		m = new Matrix4x4();
		m.SetTRS(Vector3.zero, rot, new Vector3(1f, -1f, 1f));
	    GetComponent<Renderer>().material.SetMatrix("_Rotation", m);
	
	}
	
}
