/*
 * Turns single-finger input into calls on Touchable components. A raycast from this object's
 * camera picks a button on touch down, that same button gets drag updates while the one finger
 * stays down, and it gets touch up once no fingers remain.
 */
using UnityEngine;

public class TouchManager : MonoBehaviour {
	public static TouchManager instance;

	[System.NonSerialized]
	public Camera interfaceCamera;
	Touchable buttonPressed;
	

	[System.NonSerialized]
	public Vector3 leftTop;
	[System.NonSerialized]
	public Vector3 rightBottom;
	[System.NonSerialized]
	public Vector3 center;
	
	void Awake() {
		instance = this;
		interfaceCamera = GetComponent<Camera>();
		// The screen corners in world space are computed only in Awake.
		leftTop = interfaceCamera.ScreenToWorldPoint(Vector3.zero);
		rightBottom = interfaceCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
		center = new Vector3((rightBottom.x+leftTop.x)/2f, (rightBottom.y+leftTop.y)/2f, 0f);
	}

	void OnDestroy() {

		instance = null;
		Destroy(gameObject.GetComponent<Rigidbody>());
		Destroy(gameObject.GetComponent<Collider>());
		Destroy(gameObject);
		Destroy(this);
	}
	
	Ray ray;
	RaycastHit hit;
	Touchable button;
	
	void Update() {
		if(Input.touchCount == 1) {
			if(buttonPressed==null) {
				ray = interfaceCamera.ScreenPointToRay(Input.touches[0].position);
				// Only colliders on this object's own layer, within 300 units, can be hit.
				if(Physics.Raycast(ray, out hit, 300f, 1<<gameObject.layer)) {
					button = hit.collider.gameObject.GetComponent<Touchable>();
					
					if(button != null) {
						button.OnTouchDown(Input.touches[0].position);
						buttonPressed = button;
					}
				}
			} else {
				buttonPressed.OnTouchDrag(Input.touches[0].position);
			}
		} else if(Input.touchCount == 0 && buttonPressed!=null) {
			buttonPressed.OnTouchUp();
			buttonPressed = null;
		}
	}
}
