/*
 * Draws one building in the toy polish window, either as a base candidate or as a material. Both
 * modes fill the icon, charm, stars and element through InitializeCommon. Material mode also shows
 * how much charm the building would add to the chosen base. Clicks pass either the building or the
 * node itself back to ToyPolishWindow, and the setters switch the select, max and filter marks.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToyPolishNode : MonoBehaviour {
	[SerializeField]
	private ToyPolishWindow toyPolishWindow;

	[SerializeField]
	private Image buildingImage;
	[SerializeField]
	private Text charmText;
	[SerializeField]
	private GameObject[] starObjects;
	[SerializeField]
	private Image elementImage;
	[SerializeField]
	private GameObject selectObject;
	[SerializeField]
	private GameObject filterObject;
	[SerializeField]
	private GameObject maxObject;

	public MstBuilding mstBuilding { get; private set; }
	public UserBuildingData userBuilding { get; private set; }

	MstBuilding baseMstBuilding;


	public void InitializeSelectBase(MstBuilding mstBuilding, UserBuildingData userBuilding, bool isSelect){
		this.mstBuilding = mstBuilding;
		this.userBuilding = userBuilding;
		InitializeCommon(mstBuilding, userBuilding);
		if(selectObject != null){
			selectObject.SetActive(isSelect);
		}
		if(filterObject != null){
			// Bases at or above MstData.MaxCharm get both the filter and the max mark.
			filterObject.SetActive(userBuilding.charm >= MstData.MaxCharm);
		}
		if(maxObject != null){
			maxObject.SetActive(userBuilding.charm >= MstData.MaxCharm);
		}

	}

	/// <summary>
	/// Optional widgets are skipped when unassigned, and the image is hidden when no master
	/// building is given.
	/// </summary>
	void InitializeCommon(MstBuilding mstBuilding, UserBuildingData userBuilding){
		buildingImage.gameObject.SetActive(mstBuilding != null);
		if(buildingImage.gameObject.activeSelf){
			buildingImage.sprite = SpriteAtlasHolder.Instance.GetShopIcon(mstBuilding);
		}
		if(charmText != null){
			charmText.text = (mstBuilding.charm + userBuilding.charm).ToString();
		}
		if(starObjects != null){
			for(int i = 0, imax = starObjects.Length; i < imax; i++){
				starObjects[i].SetActive(i < mstBuilding.rare);
			}
		}
		if(elementImage != null){
			elementImage.sprite = SpriteAtlasHolder.Instance.GetElementIcon(mstBuilding.element);
		}
	}

	public void ClickSelectBase(){
		toyPolishWindow.ClickSelectBaseNode(mstBuilding, userBuilding);
	}

	/// <summary>
	/// Selection flag for material mode, kept in step with the select mark by SetSelect.
	/// </summary>
	public bool isSelect{get;set;}

	[SerializeField]
	private Text addCharmText;

	public void InitializeSelectMaterial(MstBuilding mstBuilding, UserBuildingData userBuilding, MstBuilding baseMstBuilding){
		this.mstBuilding = mstBuilding;
		this.userBuilding = userBuilding;
		this.baseMstBuilding = baseMstBuilding;
		InitializeCommon(mstBuilding, userBuilding);
		// A bonus of zero or less leaves the text empty; a bonus of 3 shows +3.
		var addCharm = GetPolishAddValue();
		addCharmText.text = addCharm > 0 ? "+" + addCharm.ToString() : string.Empty;
	}

	public void SetSelect(bool active){
		isSelect = active;
		if(selectObject != null){
			selectObject.SetActive(active);
		}
	}

	public void SetMax(bool active){
		if(maxObject != null){
			maxObject.SetActive(active);
		}
	}

	public void SetFilter(bool active){
		if(filterObject != null){
			filterObject.SetActive(active);
		}
	}

	public void ClickSelectMaterial(){
		toyPolishWindow.ClickSelectMaterialNode(this);
	}

	/// <summary>
	/// Returns 0 when the base, the material or its user data is missing. Otherwise MstData
	/// computes the bonus from the base, the material and the material's current charm.
	/// </summary>
	public int GetPolishAddValue(){
		if(baseMstBuilding == null || mstBuilding == null || userBuilding == null){
			return 0;
		}
		return MstData.GetPolishAddValue(baseMstBuilding, mstBuilding, userBuilding.charm);
	}
}
