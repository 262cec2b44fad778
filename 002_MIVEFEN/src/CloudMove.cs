/*
 * Scrolls one background cloud sideways forever. Start reads a random speed and x wrap bounds from
 * CloudsBackground.instance by cloudNr (0 and 1 select the first two sets, any other number the
 * third), so that instance must be set before this Start runs. Start then picks a direction by
 * coin flip, and Update moves the cloud and wraps it to the opposite bound once it passes one.
 */
using UnityEngine;

public class CloudMove : MonoBehaviour 
{
	float speed;
	public int cloudNr;
	public enum TurnSite
	{
		left,
		right
	}
	public TurnSite turnSite;

	bool initialized = false;

	Transform tr;
	float minX;
	float maxX;


	// Use this for initialization
	void Start () 
	{	
		tr = transform;
		if(cloudNr == 0)
        {
			speed = Random.Range(CloudsBackground.instance.cloud1MinSpeed, CloudsBackground.instance.cloud1MaxSpeed);
			minX = CloudsBackground.instance.cloud1MinX;
            maxX = CloudsBackground.instance.cloud1MaxX;
        }
		else if(cloudNr == 1)
        {
			speed = Random.Range(CloudsBackground.instance.cloud2MinSpeed, CloudsBackground.instance.cloud2MaxSpeed);
			minX = CloudsBackground.instance.cloud2MinX;
            maxX = CloudsBackground.instance.cloud2MaxX;
        }
        else
        {
            speed = Random.Range(CloudsBackground.instance.cloud3MinSpeed, CloudsBackground.instance.cloud3MaxSpeed);
            minX = CloudsBackground.instance.cloud3MinX;
            maxX = CloudsBackground.instance.cloud3MaxX;
        }
		// Replaces any direction set in the inspector, each way about half the time.
		if(Random.Range(0f, 100f) < 50f)
			turnSite = TurnSite.left;
		else
			turnSite = TurnSite.right;
		initialized = true;
	}

	// Update is called once per frame
	void Update () 
	{
		if(initialized)
		{
			if(turnSite == TurnSite.left)
			{
				tr.Translate(Vector3.left * speed * Time.deltaTime);
				// Example: with bounds −10 and 10, a cloud moving left to x −10.2 jumps to x 10,
				// keeping its y and z.
				if(tr.localPosition.x < minX)
					tr.localPosition = new Vector3(maxX, tr.localPosition.y, tr.localPosition.z);
			}
			else
			{
				tr.Translate(Vector3.right * speed * Time.deltaTime);
                if(tr.localPosition.x > maxX)
                    tr.localPosition = new Vector3(minX, tr.localPosition.y, tr.localPosition.z);
			}				
		}		
	}
}
