/*
 * Shows one cat type in the picture-book or mixing list: icon, name, two element icons, a lock
 * when none is owned, an owned count, a favourite mark and a notice when a baby of this type has
 * finished waiting. The two Initialize methods differ in that the picture-book one can show a
 * contest selection count, a favourite mark and skips the notice when selectFavorite is true.
 * Click forwards the stored master cat to clickAction.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CatTypeNode : MonoBehaviour
{
	[SerializeField]
	private CatVisualDictionaryWindow	catVisualDictionaryWindow;
	public Action<MstCat>				clickAction;

	[SerializeField]
	private Image[]							catImages			= default;
	[SerializeField]
	private Text							nameText			= default;
	[SerializeField]
	private Button							button				= default;
	[SerializeField]
	private GameObject						lockObject			= default;
	[SerializeField]
	private GameObject						putInfoObject		= default;
	[SerializeField]
	private Text							putInfoText			= default;
	[SerializeField]
	private GameObject						favoriteObject		= default;
	[SerializeField]
	private GameObject						noticeObject		= default;
	[SerializeField]
	private Image							element1Image		= default;
	[SerializeField]
	private Image							element2Image		= default;

	private MstCat							mstCat;

	/// <summary>
	/// 図鑑用初期化.
	/// </summary>
	public void InitializeDictionary( MstCat mstCat, bool selectFavorite, bool isContest )
	{
		this.mstCat				= mstCat;

		// Zero owned disables the button, shows the lock and hides the count.
		int possesionNum		= SaveData.Instance.GetCatPossesionNum(mstCat.id);

		// アイコン変更
		Sprite			sp				= SpriteAtlasHolder.Instance.GetCatIcon( mstCat.id );
		for( int i = 0, max = catImages.Length; i < max; ++i )
		{
			catImages[i].sprite = sp;
		}

		// 名前
		nameText.text			= mstCat.GetName();
		element1Image.sprite	= SpriteAtlasHolder.Instance.GetElementIcon( mstCat.element1 );
		element2Image.sprite	= SpriteAtlasHolder.Instance.GetElementIcon( mstCat.element2 );

		// ボタン無効化
		button.interactable		= possesionNum > 0;

		// 取得していない情報
		lockObject.SetActive( possesionNum == 0 );

		// 所持情報
		putInfoObject.SetActive( possesionNum > 0 );
		if( possesionNum > 0 )
		{
			// 所持数/配置数
			if( !isContest )
			{
				// Subtracts the cats with UseFlag.Get: 5 owned with 2 of them Get shows "3/5".
				int unPutNum = possesionNum - SaveData.Instance.GetCatNum( mstCat.id, UseFlag.Get );
				putInfoText.text = unPutNum.ToString() + "/" + possesionNum.ToString();
			}
			else
			{
				// In a contest the left number is how many of this type are chosen for the theme.
				int selectNum = catVisualDictionaryWindow.contestThemeWindow.GetSelectCatNum( mstCat.id );
				putInfoText.text = selectNum.ToString() + "/" + possesionNum.ToString();
			}
		}

		// 大好きな猫
		favoriteObject.SetActive( selectFavorite && mstCat.id == SaveData.Instance.favoriteNo );

		// 配合のメッセージ表示
		if( noticeObject != null ){
			noticeObject.SetActive( false );

			if( !selectFavorite )
			{
				var mixCatList = SaveData.Instance.GetMixUserCatData ( MainGameMode.Baby, mstCat.id );

				if( mixCatList.Count > 0 )
				{
					for( int i = 0, max = mixCatList.Count; i < max; ++i )
					{
						// 待ち時間が0なら通知を出す
						if( mixCatList[i].wait <= 0 )
						{
							noticeObject.SetActive( true );
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// かけ合わせ用初期化.
	/// </summary>
	public void InitializeCoupling( MstCat mstCat )
	{
		this.mstCat				= mstCat;

		int possesionNum		= SaveData.Instance.GetCatPossesionNum(mstCat.id);

		// アイコン変更
		Sprite			sp				= SpriteAtlasHolder.Instance.GetCatIcon( mstCat.id );
		for( int i = 0, max = catImages.Length; i < max; ++i )
		{
			catImages[i].sprite = sp;
		}

		// 名前
		nameText.text			= mstCat.GetName();
		element1Image.sprite	= SpriteAtlasHolder.Instance.GetElementIcon( mstCat.element1 );
		element2Image.sprite	= SpriteAtlasHolder.Instance.GetElementIcon( mstCat.element2 );

		// ボタン無効化
		button.interactable		= possesionNum > 0;

		// 取得していない情報
		lockObject.SetActive( possesionNum == 0 );

		// 所持情報
		putInfoObject.SetActive( possesionNum > 0 );
		if( possesionNum > 0 )
		{
			// 所持数/配置数
			int unPutNum = possesionNum - SaveData.Instance.GetCatNum( mstCat.id, UseFlag.Get );
			putInfoText.text = unPutNum.ToString() + "/" + possesionNum.ToString();
		}

		// 大好きマークを消す
		favoriteObject.SetActive( false );

		// 配合のメッセージ表示
		if( noticeObject != null ){
			noticeObject.SetActive( false );

			// Unlike the picture-book version, the notice check here always runs.
			var mixCatList = SaveData.Instance.GetMixUserCatData ( MainGameMode.Baby, mstCat.id );

			if( mixCatList.Count > 0 )
			{
				for( int i = 0, max = mixCatList.Count; i < max; ++i )
				{
					// 待ち時間が0なら通知を出す
					if( mixCatList[i].wait <= 0 )
					{
						noticeObject.SetActive( true );
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// ボタンクリック.
	/// </summary>
	public void Click()
	{
		if( clickAction != null )
		{
			clickAction( mstCat );
		}
	}
}
