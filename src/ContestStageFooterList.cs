/*
 * Slides every footer button along local x between 400 and 290 over half a second. The static
 * OpenFlag keeps the open state across instances, so Start jumps straight to the matching end, and
 * Click only flips the flag while Update plays the move.
 */
using UnityEngine;

public class ContestStageFooterList : MonoBehaviour {

	public static bool OpenFlag = false;
	[SerializeField] GameObject[] buttonObjects;

	const float animTime = 0.5f;
	float animCount;
	// Use this for initialization
	void Start () {
		if(OpenFlag)
		{
			animCount = animTime;
		}
		else
		{
			animCount = 0f;
		}
		SetMove ();
	}
	
	// Update is called once per frame
	void Update () {
		// Stops once the counter has reached the end that matches OpenFlag.
		if( animCount <= 0f && !OpenFlag || animCount >= animTime && OpenFlag )
		{
			return;
		}

		animCount += Time.deltaTime * (OpenFlag ? 1f : -1f);

		SetMove ();
	}

	void SetMove()
	{
		if(animCount < 0f)
		{
			animCount = 0f;
		}
		else if(animCount > animTime)
		{
			animCount = animTime;
		}
		float pos;
		for(int i = 0, max = buttonObjects.Length; i < max; ++i)
		{
			// animCount / animTime gives 0 when closed and 1 when open, and that value is eased
			// between 400 and 290.
			pos = Ease.InOutCubic(400f, 290f, animCount / animTime);

			buttonObjects[i].transform.SetLocalPositionX(pos);
		}
	}

	public void Click()
	{
		OpenFlag = !OpenFlag;
	}
    

}
