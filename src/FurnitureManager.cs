/*
 * Controls one placed piece of furniture: it loads its animation prefab, plays tap feedback,
 * mirrors it horizontally, and writes its position, facing and placement back into user building
 * data. Initialize must run first, because most other methods read mstBuilding and useItem.
 * Initialize also starts the prefab load, whose callback hands the sprite renderers and sorting
 * group to stationaryMove. Facing is stored as useItem.r (1 for mirrored) and is applied by
 * negating the x scale of animationParent.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class FurnitureManager : MonoBehaviour
{
	[SerializeField]
	public StationaryMove stationaryMove = null;

	public FurnitureAnimation furnitureAnimation = null;

	public BoxCollider boxCollider = null;

	public BoxCollider flagBoxCollider = null;

	public bool isContest = false;

	public bool posUpdateFlag = false; //auto save

	public int identityNo = -1;

	public MstBuilding mstBuilding = null;

	public UserBuildingData useItem = null;

	public bool colliderSizeAuto = false;

	private const string BuildingSpritePath = "Sprite/Building/";

	private const string AnimationSpritePath = "Sprite/Animation/";

	private const string FlagSpritePath = "Sprite/Flag/";

	public bool isHouse = true;

	public bool initFlag = true;

	private bool visitMode = false;
	[SerializeField]
	private bool rotFlag = false;
	[SerializeField]
	private float rotValue = 0.0f;
	[SerializeField]
	private float sceneScale = 1f;

	public GameObject animationParent = null;

	[SerializeField]
	private Camera myCamera;

	[SerializeField]
	private Camera targetCamera;

	[System.NonSerialized]
	public CatManager playingCat = null;

	private AssetResourcesLoader<GameObject> furnitureLoader = null;

	void Start()
	{
        this.visitMode = FriendWindow.IsVisit;
	}

	public void Initialize(MstBuilding mstBuilding, UserBuildingData userItem)
	{
		this.mstBuilding = mstBuilding;
		this.useItem = userItem;
		this.stationaryMove.bottom = mstBuilding.bottom == 1;
		animationParent.transform.SetLocalScale(sceneScale);

		InitSpriteRenderer();
	}

	public void UpdatePositionFromDatabase()
	{
		if (useItem != null)
		{
			// This negates the current x scale rather than setting it, so calling the method twice
			// with r = 1 leaves the furniture unmirrored.
			if (useItem.r == 1)
        	{
        		var localScale = Vector3.zero;
				if (animationParent != null)
				{
		        	localScale = animationParent.transform.localScale;
		        	localScale.x = -localScale.x;
					animationParent.transform.localScale = localScale;
				}
        	}
        	this.transform.SetLocalPosition((float)useItem.x, (float)useItem.y);
		}
	}

	void Update()
	{
	}

	public void UpdatePositionDatabase()
	{
		// Contest furniture, and objects whose posUpdateFlag is off, write no position and trigger
		// no save.
		if(this.posUpdateFlag == false || this.isContest == true) return;

		// Positions are stored as whole numbers, so 12.6 becomes 13 and the fractional part is
		// lost on reload.
		this.useItem.x = Mathf.RoundToInt(this.transform.localPosition.x);
		this.useItem.y = Mathf.RoundToInt(this.transform.localPosition.y);
		UpdateUseFlag(this.isHouse ? UseFlag.House : UseFlag.Yard);
	}

	void UpdateRotate()
	{
		if(this.rotFlag == false) return;
		this.gameObject.transform.localEulerAngles += Vector3.forward * rotValue;
	}

	public void SetRotate(bool rotFlag, float rotValue)
	{
		this.rotFlag = rotFlag;
		this.rotValue = rotValue;
	}

	public void UpdateUseFlag(UseFlag useFlag)
	{
		if(isContest) return;

		this.useItem.useFlag = (int)useFlag;
		// The save happens only here; UpdateReverce changes r without saving, so that change is
		// saved only when this method runs later.
		SaveData.Instance.SaveBuildingData(true);
	}

	public void UpdateReverce(float sclX)
	{
		if(animationParent == null) return;
		// Flips only when the current x scale differs: with x = 1, sclX = -1 flips to -1 and sets
		// r = 1, while sclX = 1 does nothing. Any other sclX value also causes a flip.
		if(animationParent.transform.localScale.x != sclX) UpdateReverce();
	}

	public void UpdateReverce()
	{
		if(animationParent == null) { return; }
		
		var localScale = animationParent.transform.localScale;
        localScale.x = -localScale.x;
		animationParent.transform.localScale = localScale;

		// In contest mode the flip is visual only, and useItem is left unchanged.
		if(!isContest){
			if(localScale.x < 0) {
            	this.useItem.r=1;
            } else {
				this.useItem.r=0;
            }
		}

	}

	public Vector3 GetWorldPosFromTargetCamera()
	{
		// Casting to Vector2 drops the depth, so the same viewport coordinates are mapped through
		// targetCamera at depth 0.
		var viewport = (Vector2)myCamera.WorldToViewportPoint(this.transform.position);
    	return targetCamera.ViewportToWorldPoint(viewport);
	}

	public void StratFurnitureAnimation(CatManager cat)
	{
		playingCat = cat;
	}

	public void FinishFurnitureAnimation()
	{
		playingCat = null;
	}

	public void FurnitureTap()
	{
		// Only buildings whose aniNo is 2 get the tap animation; the sound below is attempted on
		// every tap.
		if(this.furnitureAnimation != null && mstBuilding.aniNo == 2)
		{
			this.furnitureAnimation.PlayAnimation("tap");
		}

		this.PlaySound();
	}

	private void InitSpriteRenderer()
	{
		if(this.furnitureAnimation != null)
		{
			Destroy(this.furnitureAnimation.gameObject);
			this.furnitureAnimation = null;
		}

		// furnitureAnimation is set only inside the load callback, so it stays null until the
		// prefab has been delivered.
		this.furnitureLoader = new AssetResourcesLoader<GameObject>(SaveData.AssetBundle, "Animation/");
		furnitureLoader.Load("Building_" + mstBuilding.id.ToString(), (r) =>
		{
			r = Instantiate(r);
			r.SetActive(true);
			r.transform.SetParent(transform, false);
			if(r != null)
			{
				this.furnitureAnimation = r.GetComponent<FurnitureAnimation>();

				if (this.furnitureAnimation != null)
				{
					// Parenting under animationParent, when present, lets the x-scale mirroring
					// apply to the animation. The local transform is then reset so the animation
					// sits exactly at its parent.
					this.furnitureAnimation.transform.parent = animationParent != null ? animationParent.transform : this.transform;
					this.furnitureAnimation.transform.localScale = Vector3.one;
					this.furnitureAnimation.transform.localEulerAngles = Vector3.zero;
					this.furnitureAnimation.transform.localPosition = Vector3.zero;

					stationaryMove.SetSpriterendererList(this.furnitureAnimation.GetSpriteRendererList());
					stationaryMove.SetSortingGroup(this.furnitureAnimation.GetSortingGroup());

					stationaryMove.TileCheck(false);
				}
			}
		});
	}

	private void PlaySound()
	{
		if (mstBuilding.soundId <= 0 && string.IsNullOrEmpty(mstBuilding.soundName))
		{
			return;
		}

		// A sound name takes precedence over soundId; ids other than 1 and 2 play nothing.
		if (!string.IsNullOrEmpty(mstBuilding.soundName))
		{
			SoundManager.PlaySe(mstBuilding.soundName);
			return;
		}

		switch (mstBuilding.soundId)
		{
			case 1:
				SoundManager.PlaySe("NewYearDoll");
				break;
			case 2:
				SoundManager.PlaySe("Daruma");
				break;
			default:
				break;
		}

	}

}
