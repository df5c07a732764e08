/*
 * Sets up the studio scene and keeps a pool of cat objects cloned from a template, sized to the
 * studio capacity in SaveData. At Start it shows each saved cat flagged for the studio at a random
 * spot. It then hands CatPlacementFunc to four windows so each can add or remove a cat, and wires
 * double taps on empty space and equipment changes to the pooled cats. Placement changes write the
 * cat's use flag and save immediately.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StudioManager : MonoBehaviour {
	[SerializeField]
	private CreateFurniture createFurniture;
	[SerializeField]
	private CatManager catBase;
	[SerializeField]
	private CatVisualDictionaryWindow catVisualDictionaryWindow;
	[SerializeField]
	private CouplingWindow couplingWindow;
	[SerializeField]
	private CatPutAwayWindow catPutAwayWindow;
	[SerializeField]
	private CatSaleWindow catSaleWindow;
	[SerializeField]
	private EmptyCollision emptyCollision;
	[SerializeField]
	private DressUpWindow dressUpWindow;
	[SerializeField]
	private StudioTutorial studioTutorial;
	private List<CatManager> catList = new List<CatManager>();
	
	private void Start () {
		studioTutorial.Initialize();

		GachaManager.LoadGachaData();

		createFurniture.Initialize(false);

		CreateAllCat();

		catVisualDictionaryWindow.placementFunc = CatPlacementFunc;
		couplingWindow.placementFunc = CatPlacementFunc;
		catPutAwayWindow.placementFunc = CatPlacementFunc;
		catSaleWindow.placementFunc = CatPlacementFunc;

		emptyCollision.doubleTouchAction = DoubleTouch;

		dressUpWindow.equipAction = SetCatEffect;
	}

	private void CreateAllCat() {
		CreateCatObject(SaveData.Instance.catCapacityStudio);
		int num = 0;
		List<UserCatData> list = SaveData.Instance.UserCat.data;
		for(int i = 0, max = list.Count; i < max; i++) {
			// Cats not flagged for the studio or with no master entry are skipped; once every
			// pooled object is used, any remaining cats are left undisplayed.
			if(list[i].useFlag != (int)UseFlag.Studio || MstData.GetMstCat(list[i].catNo) == null) {
				continue;
			}
			catList[num].Initialize(list[i]);
			catList[num].transform.SetLocalPosition(GetRandomPos());
			catList[num].gameObject.SetActive(true);
			num++;
			if(num >= catList.Count) {
				break;
			}
		}
	}

	/// <summary>
	/// Clones get the template's parent, start hidden and hold a reference to the pool list itself;
	/// the template is enabled only while cloning and hidden again afterwards.
	/// </summary>
	private void CreateCatObject(int num) {
		catBase.gameObject.SetActive(true);
		for(int i = 0; i < num; i++) {
			CatManager obj = Instantiate(catBase);
			obj.transform.SetParent(catBase.transform.parent, false);
			obj.gameObject.SetActive(false);
			obj.catManagerList = catList;
			catList.Add(obj);
		}
		catBase.gameObject.SetActive(false);
	}

	/// <summary>
	/// Acts as a toggle: a cat already shown, matched by number and identity, is hidden and marked
	/// not placed. Otherwise the pool grows to the current capacity and the first hidden object
	/// takes the cat. Returns false only when no hidden object is left.
	/// </summary>
	private bool CatPlacementFunc(MstCat mstCat, UserCatData userCat) {
		//削除であるか確認
		for(int i = 0, max = catList.Count; i < max; i++) {
			if(catList[i].gameObject.activeSelf && catList[i].userCat.catNo == userCat.catNo && catList[i].userCat.identity == userCat.identity) {
				catList[i].gameObject.SetActive(false);
				userCat.useFlag = (int)UseFlag.NotPlacement;
				SaveData.Instance.SaveCatData(true);
				return true;
			}
		}

		//生成
		if(catList.Count < SaveData.Instance.catCapacityStudio) {
			CreateCatObject(SaveData.Instance.catCapacityStudio - catList.Count);
		}
		for(int i = 0, max = catList.Count; i < max; i++) {
			if(!catList[i].gameObject.activeSelf) {
				catList[i].Initialize(userCat);
				catList[i].transform.SetLocalPosition(GetRandomPos());
				catList[i].gameObject.SetActive(true);

				userCat.useFlag = (int)UseFlag.Studio;
				SaveData.Instance.SaveCatData(true);
				return true;
			}
		}
		return false;
	}

	private void SetCatEffect(UserCatData userCat) {
		if(userCat == null || userCat.useFlag != (int)UseFlag.Studio) {
			return;
		}
		for(int i = 0, max = catList.Count; i < max; i++) {
			if(catList[i].userCat == userCat) {
				catList[i].SetCatEffect(userCat.effectId);
				return;
			}
		}
	}

	private void DoubleTouch(Vector3 pos) {
		List<CatManager> list = new List<CatManager>();
		for(int i = 0, max = catList.Count; i < max; i++) {
			// Of the visible cats whose CheckDoubleTouchCome passes, one is picked at random and
			// given SetTouchVelocity with the tapped point.
			if(catList[i].gameObject.activeSelf && catList[i].CheckDoubleTouchCome()) {
				list.Add(catList[i]);
			}
		}
		if(list.Count > 0) {
			list[UnityEngine.Random.Range(0, list.Count)].SetTouchVelocity(pos, false);
		}
	}

	/// <summary>
	/// Local x falls in -200..200 and y in -300..50.
	/// </summary>
	private Vector3 GetRandomPos() {
		float up = 50f;
		float down = -300f;
		float lr = 200f;
		return new Vector3(UnityEngine.Random.Range(-lr, lr), UnityEngine.Random.Range(down, up));
	}
}
