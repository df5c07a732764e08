/*
 * Slides the footer buttons between a hidden and a shown local x over half a second. OpenFlag is
 * static, so the open state is shared by every footer and kept across scene loads; Start snaps the
 * buttons to it, Click flips it, and Update eases toward it.
 */
using UnityEngine;

public class StudioFooter : MonoBehaviour {
	[SerializeField]
	private GameObject[] buttonObjects;
	public static bool OpenFlag = false;
	private const float animTime = 0.5f;
	private float animCount = 0f;
	[SerializeField]
	private float showPos = 290f;
	[SerializeField]
	private float hidePos = 400f;

	private void Start() {
		if(OpenFlag) {
			animCount = animTime;
		} else {
			animCount = 0f;
		}
		SetMove();
	}

	private void Update() {
		if(animCount <= 0f && !OpenFlag || animCount >= animTime && OpenFlag) {
			return;
		}
		animCount += Time.deltaTime * (OpenFlag ? 1f : -1f);
		SetMove();
	}

	private void SetMove() {
		if(animCount < 0f) {
			animCount = 0f;
		} else if(animCount > animTime) {
			animCount = animTime;
		}
		for(int i = 0, max = buttonObjects.Length; i < max; i++) {
			float x = Ease.InOutCubic(hidePos, showPos, animCount / animTime);
			buttonObjects[i].transform.SetLocalPositionX(x);
		}
	}

	public void Click() {
		OpenFlag = !OpenFlag;
	}
}
