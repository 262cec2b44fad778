/*
 * Spawns the cloud layer. Start publishes itself as instance, then instantiates cloud1Nr, cloud2Nr
 * and cloud3Nr copies of the three cloud prefabs as children, each at a random x inside its set's
 * bounds. Each CloudMove reads the same bounds and speed ranges in its own Start, and instance is
 * assigned before any cloud is created, so it is already set when they start.
 */
using UnityEngine;

public class CloudsBackground : MonoBehaviour 
{
	public static CloudsBackground instance;

	public GameObject cloudDownMoving1;
	public GameObject cloudDownMoving2;
	public GameObject cloudDownMoving3;

	public int cloud1Nr;
	public int cloud2Nr;
	public int cloud3Nr;
	public float cloud1MinX;
	public float cloud1MaxX;
	public float cloud2MinX;
	public float cloud2MaxX;
	public float cloud3MinX;
	public float cloud3MaxX;
	public float cloud1MinSpeed;
	public float cloud1MaxSpeed;
	public float cloud2MinSpeed;
	public float cloud2MaxSpeed;
	public float cloud3MinSpeed;
    public float cloud3MaxSpeed;

	int currentCloud1 = 0;
	int currentCloud2 = 0;
	int currentCloud3 = 0;

	// Use this for initialization
	void Start () 
	{
		instance = this;
		while(currentCloud1 < cloud1Nr)
		{
			GameObject cloud = Instantiate(cloudDownMoving1) as GameObject;
			// Setting parent keeps the world position, so the y and z kept below are the prefab's
			// position expressed relative to this object.
			cloud.transform.parent = transform;

			currentCloud1++;
            cloud.transform.localPosition = new Vector3(Random.Range(cloud1MinX, cloud1MaxX), cloud.transform.localPosition.y, cloud.transform.localPosition.z);
		}
		
		while(currentCloud2 < cloud2Nr)
		{
			GameObject cloud = Instantiate(cloudDownMoving2) as GameObject;
			cloud.transform.parent = transform;

			currentCloud2++;
            cloud.transform.localPosition = new Vector3(Random.Range(cloud2MinX, cloud2MaxX), cloud.transform.localPosition.y, cloud.transform.localPosition.z);
		}
		
		while(currentCloud3 < cloud3Nr)
		{
			GameObject cloud = Instantiate(cloudDownMoving3) as GameObject;
			cloud.transform.parent = transform;

			currentCloud3++;
            cloud.transform.localPosition = new Vector3(Random.Range(cloud3MinX, cloud3MaxX), cloud.transform.localPosition.y, cloud.transform.localPosition.z);
		}
	}

	void OnDestroy()
	{
		// Clears the static reference when this object is destroyed.
		instance = null;
		Destroy(gameObject.GetComponent<Rigidbody>());
		Destroy(gameObject.GetComponent<Collider>());
		Destroy(gameObject);
		Destroy(this);
	}
}
