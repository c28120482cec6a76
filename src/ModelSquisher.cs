/*
 * Squashes a child model along its local x or y axis and springs it back, with Update animating
 * each phase over timeToSquish seconds. A squish starts only if none is running and the game
 * manager allows another, which is then counted. It runs along whichever local axis separates the
 * given point from this object more. Squishing and unsquishing never run together, and an auto
 * squish starts the unsquish as soon as the squash finishes.
 */
using UnityEngine;

[System.Serializable]
public class SquishAxis {

	/// <summary>
	/// x keeps its default of 0, so the two axis codes are 0 and 1.
	/// </summary>
	public static int x;
	public static int y = 1;
}

[System.Serializable]
public class ModelSquisher : MonoBehaviour
{
	public GameObject squishedModel;
	public float squishedSize = 0.5f;
	public float timeToSquish   = 0.2f;
	Vector3 defaultLocalScale;
	Vector3 xSquishLocalScale;
	Vector3 ySquishLocalScale;

	bool isSquishing   = false;
	bool isUnsquishing = false;
	bool isAutoSquish = false;

	float squishStartTime = -1000;
	
	int squishAxis;

	// Use this for initialization
	virtual public void Start ()
	{
		defaultLocalScale = squishedModel.transform.localScale;
		xSquishLocalScale = defaultLocalScale;
		// For example, a default x of 2 with squishedSize 0.5 gives a fully squished x of 1.
		xSquishLocalScale.x = xSquishLocalScale.x*squishedSize;
		ySquishLocalScale = defaultLocalScale;
		ySquishLocalScale.y = ySquishLocalScale.y*squishedSize;

	}
	
	// Update is called once per frame
	virtual public void Update ()
	{
		if (isSquishing) {
			float duration = Time.time - squishStartTime;
			// Past the duration the end scale is set outright, so the interpolation below never
			// sees t above 1.
			if (duration > timeToSquish) {
				if (squishAxis == SquishAxis.x)
					squishedModel.transform.localScale = xSquishLocalScale;
				else
					squishedModel.transform.localScale = ySquishLocalScale;
				isSquishing = false;
				if (isAutoSquish)
					StartUnsquish ();
			} else {
				Vector3 newScale = defaultLocalScale;
				// t runs from 0 to 1: with timeToSquish 0.2 and 0.1 s elapsed, t is 0.5, and a
				// default x of 1 with squishedSize 0.5 gives 1 - 0.5 * 0.5 = 0.75.
				float t = duration / timeToSquish;
				if (squishAxis == SquishAxis.x) {
					float xChange = (defaultLocalScale.x - t * (defaultLocalScale.x - xSquishLocalScale.x));
					newScale.x = xChange;
				} else {
					float yChange = (defaultLocalScale.y - t * (defaultLocalScale.y - ySquishLocalScale.y));
					newScale.y = yChange;
				}
				squishedModel.transform.localScale = newScale;
			}
		} else 	if (isUnsquishing) {
			float duration = Time.time - squishStartTime;
			if (duration > timeToSquish) {
				squishedModel.transform.localScale = defaultLocalScale;
				isUnsquishing = false;
				isAutoSquish = false;
			} else {
				Vector3 newScale = defaultLocalScale;
				float t = duration / timeToSquish;
				if (squishAxis == SquishAxis.x) {
					// The shrink shrinks as t grows: with squishedSize 0.5 and t 0.5, a default x
					// of 1 becomes 1 - 0.5 * 0.5 = 0.75, and it reaches 1 at t = 1.
					float xChange = (defaultLocalScale.x - (1 - t) * (defaultLocalScale.x - xSquishLocalScale.x));
					newScale.x = xChange;
				} else {
					float yChange = (defaultLocalScale.y - (1 - t) * (defaultLocalScale.y - ySquishLocalScale.y));
					newScale.y = yChange;
				}
				squishedModel.transform.localScale = newScale;
			}
		}
	}

	virtual public void StartSquishFromObject (GameObject aGameObject)
	{
		StartSquishFromPosition (aGameObject.transform.position);
	}
	virtual public void StartSquishFromPosition (Vector3 aPosition)
	{
		

		//Check if we are already squishing
		if (IsSquishing ())
			return;
		//Check if we can squish
		if (GameManager.Singleton ().CanAddSquish ())
			GameManager.Singleton ().AddSquish ();
		else
			return;

		Vector3 posDif = aPosition - transform.position;
		// Comparing in local space makes the axis follow the object's rotation; a local offset of
		// (3, 1) squishes along x.
		Vector3 localPosDif = transform.InverseTransformDirection (posDif);
		if (Mathf.Abs (localPosDif.x) > Mathf.Abs (localPosDif.y))
			squishAxis = SquishAxis.x;
		else
			squishAxis = SquishAxis.y;

		squishStartTime = Time.time;
		isSquishing = true;

	}

	/// <summary>
	/// The clock restarts here, so the spring-back always takes the full timeToSquish from this
	/// call.
	/// </summary>
	virtual public void StartUnsquish ()
	{
		squishStartTime = Time.time;
		isUnsquishing = true;
		isSquishing = false;
		isAutoSquish = false;
	}

	virtual public void AutoSquishFromObject (GameObject aGameObject)
	{
		//Check if we are already squishing
		if (IsSquishing ())
			return;
		// StartSquishFromPosition counts the squish against the cap.
		StartSquishFromObject (aGameObject);
		// With this set, Update calls StartUnsquish once the squash completes.
		isAutoSquish = IsSquishing ();
	}


	virtual public bool IsSquishing ()
	{
		return isSquishing || isUnsquishing;
	}

}
