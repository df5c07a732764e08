/*
 * Shows one selectable attendant row in the contest friend list. Initialize fills the cat icon,
 * scale, level, name, dress and both element icons from a profile, and it marks the row as friend
 * or request. Click passes the row back to its ContestSelectManager, which decides the selection
 * through SetSelect.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using JALNEDOR;
using JALNEDOR.Json;

public class ContestSelectFriendNode : MonoBehaviour {

	[SerializeField]
	private ContestSelectManager contestSelectManager;
	[SerializeField]
	private Image catImage;
	[SerializeField]
	private Text levelText;
	[SerializeField]
	private Text nameText;
	[SerializeField]
	private Image element1Image;
	[SerializeField]
	private Image element2Image;
	[SerializeField]
	private GameObject friendObject;		//フレンドマークオブジェクト
	[SerializeField]
	private GameObject catScaleObject;
	[SerializeField]
	private Image dressImage;

	[SerializeField]
	private GameObject selectObject;

	public bool isSelect { get; set; }
	public bool isFriend { get; set; }
	public FriendWindow.TblUserProfileDto profile { get; set; }

	public void Initialize(FriendWindow.TblUserProfileDto profile, bool isFriend){
		this.profile = profile;
		this.isFriend = isFriend;
		catImage.sprite = SpriteAtlasHolder.Instance.GetCatIcon (profile.cat_no);
		// A cat_size of 0 shows the cat at full scale, and any other value shrinks it to 0.75.
		catScaleObject.transform.SetLocalScale (profile.cat_size == 0 ? 1 : 0.75f);
		MstCatLevel mstCatLevel = MstData.GetMstCatLevelFromExp(profile.cat_exp);
		levelText.text = "Lv." + mstCatLevel.level.ToString ();
		nameText.text = profile.GetName ();
		DressUpWindow.SetDressIcon(profile.cat_dress,  dressImage );

		// Initialize reads mstCat fields directly, so the manager skips profiles whose cat_no has
		// no master cat before calling this.
		MstCat mstCat = MstData.GetMstCat (profile.cat_no);	//元素のアイコン取得
		element1Image.sprite = SpriteAtlasHolder.Instance.GetElementIcon (mstCat.element1);
		element2Image.sprite = SpriteAtlasHolder.Instance.GetElementIcon (mstCat.element2);
		friendObject.SetActive(isFriend);


		// Each initialization clears the selection, so a pooled row that is reused never keeps an
		// earlier highlight.
		SetSelect (false);
	}

	/// <summary>
	/// Keeps isSelect and the visible highlight in step, so change selection through here rather
	/// than setting isSelect alone.
	/// </summary>
	public void SetSelect(bool active){
		isSelect = active;
		selectObject.SetActive (isSelect);
	}

	public void Click(){
		contestSelectManager.ClickFriendNode (this);
	}
}
