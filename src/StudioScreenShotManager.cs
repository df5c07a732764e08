/*
 * Runs the studio photo flow on top of ScreenShotManager: capturing the screen into a texture,
 * saving it as a timestamped file, browsing and deleting saved files in a paged album, and sharing
 * a capture or an album image. An optional camera mode swaps the room's wall and floor for a live
 * WebCamTexture drawn on a quad. Handlers toggle window openFlag fields and start coroutines; the
 * last capture lives in tex and the selected album file in path, so saving and sharing act on
 * whatever those hold at the time. Tutorial phases advance as each step is reached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System;
using UnityEngine.UI;

public class StudioScreenShotManager : ScreenShotManager {
	[SerializeField, Header("撮影")]
	private Window[] closeWindows;
	[SerializeField]
	private Window captureWindow;
	[SerializeField]
	private GameObject flashObject;
	[SerializeField]
	private Window resultWindow;
	[SerializeField]
	private GameObject shareObject;
	[SerializeField]
	private RawImage captureImage;
	[SerializeField]
	private GameObject tutorialObject;
	/// <summary>
	/// Most recent capture; the previous one is destroyed before a new one is taken, and both
	/// saving and capture sharing encode this texture.
	/// </summary>
	private Texture2D tex = null;
	/// <summary>
	/// Set from ClickCapture until UpdateFlash finishes, so repeated taps during a capture are
	/// ignored.
	/// </summary>
	private bool isCapture = false;

	[SerializeField, Header("ARモード")]
	private GameObject floor;
	[SerializeField]
	private GameObject wall;
	[SerializeField]
	private GameObject cameraQuad;
	private WebCamTexture webCamTexture;
	private bool cameraMode = false;
	/// <summary>
	/// Index into WebCamTexture.devices; reset to 0 whenever camera mode ends.
	/// </summary>
	private int deviceCount = 0;
	private Quaternion cameraQuadRotation;
	[SerializeField]
	private GameObject ClickChangeDeviceButtone;
	[SerializeField]
	private Text cameraModeText;

	[SerializeField, Header("アルバム")]
	private Window pictureListWindow;
	[SerializeField]
	private AlbumNode albumNodeBase;
	[SerializeField]
	private Text pageText;
	[SerializeField]
	private GameObject prevButton;
	[SerializeField]
	private GameObject nextButton;
	private int currentPage = 0;
	/// <summary>
	/// Album thumbnails per page.
	/// </summary>
	private const int pageItemNum = 4;

	[SerializeField]
	private Window detailWindow;
	[SerializeField]
	private RawImage detailImage;
	[SerializeField]
	private Window deleteConfirmWindow;
	[SerializeField]
	private RawImage deleteImage;
	[SerializeField]
	private Window deleteFinishWindow;
	[SerializeField]
	private GameObject captureShareButton;
	[SerializeField]
	private GameObject captureShareRewardObject;
	[SerializeField]
	private GameObject albumShareButton;
	[SerializeField]
	private GameObject albumShareRewardObject;
	/// <summary>
	/// Static, so the alternation between the two share texts continues across instances; each
	/// value is always 0 or 1.
	/// </summary>
	private static int captureShareIdx = 0;
	private static int albumShareIdx = 0;

	[SerializeField, Header("インフォメーション")]
	private Window informationWindow;
	[SerializeField]
	private Text informationText;

	private List<AlbumNode> albumNodeList = new List<AlbumNode>();
	private List<string> pathList = new List<string>();
	private string path = string.Empty;

	private void Start() {
		SetCameraModeText();
		InitializeShareButton();
	}

	public void ClickCaptureMode() {
		for(int i = 0; i < closeWindows.Length; i++) {
			closeWindows[i].openFlag = false;
		}
		captureWindow.openFlag = true;

		StudioTutorial.SetData(StudioTutorial.Phase.CaptureExecute);
	}

	#region 撮影

	public void ClickCapture() {
		if(isCapture) {
			return;
		}
		isCapture = true;
		StartCoroutine(UpdateCapture());
	}

	/// <summary>
	/// Hides the capture window and tutorial and shows the share overlay, so the shot includes the
	/// overlay but not the controls. Waiting for end of frame lets that layout render before
	/// Capture reads the screen; the UI is then restored and the flash starts.
	/// </summary>
	private IEnumerator UpdateCapture() {
		captureWindow.Close(Window.AnimType.None);
		shareObject.SetActive(true);
		tutorialObject.SetActive(false);
		if(tex != null) {
			UnityEngine.Object.Destroy(tex);
		}
		yield return new WaitForEndOfFrame();
		tex = Capture(0, 0);
		captureImage.texture = tex;
		shareObject.SetActive(false);
		captureWindow.Open(Window.AnimType.None);
		tutorialObject.SetActive(true);
		StartCoroutine(UpdateFlash());
	}

	private IEnumerator UpdateFlash() {
		SoundManager.PlaySe("WakeUp", false);
		// Turning the flash off before on restarts it even if it is still active from a previous
		// shot.
		flashObject.SetActive(false);
		flashObject.SetActive(true);
		yield return new WaitForSeconds(0.17f);
		// The reward marker shows only while fewer than 10 studio share rewards are counted and no
		// tutorial runs; the share handler checks this same marker.
		captureShareRewardObject.SetActive(SaveData.Instance.shareStudioRewardCount < 10 && !StudioTutorial.IsTutorial);
		captureWindow.Close(Window.AnimType.None);
		resultWindow.openFlag = true;
		
		StudioTutorial.SetData(StudioTutorial.Phase.ShareDescription);
		
		isCapture = false;
		// Camera mode is switched off after each capture, bringing back the wall and floor.
		CameraModeEnd();
	}

	public void ClickRetake() {
		resultWindow.openFlag = false;
		captureWindow.openFlag = true;
	}

	public void CloseCancel() {
		for(int i = 0; i < closeWindows.Length; i++) {
			closeWindows[i].openFlag = true;
		}
		resultWindow.openFlag = false;
	}

	public void ClickOK() {
		StartCoroutine(CaptureAndSave());
	}

	/// <summary>
	/// Names the file from the current local time in year-month-day-hour-minute-second form plus
	/// the extension. The completion action counts the capture, updates the TotalCapture
	/// achievement step, gives pad points for the first five studio captures, advances the tutorial
	/// and reopens the closed windows.
	/// </summary>
	protected IEnumerator CaptureAndSave() {
		string time = System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");
		fileName = "" + time + extension;
		finishCaptureAction = () => {
			SaveData.Instance.totalCaptureCount++;
			SaveData.Instance.SetAchieveStep(AchieveManager.AchieveType.TotalCapture, AchieveManager.GetStep(AchieveManager.AchieveType.TotalCapture, SaveData.Instance.totalCaptureCount));
			if(SaveData.Instance.captureStudioCount < 5) {
				GetPadPointWindow.Open(1);
				SaveData.Instance.captureStudioCount++;
			}
			StudioTutorial.SetData(StudioTutorial.Phase.OpenAlbum);
			CloseCancel();
			BuyManager.SendHst((int)BuyManager.Category.CaptureStudio, 0, 0, 0, 0, 0, 0, 0, 0);
		};
		CreateFolder();

		// Any file with the same name is removed first; errors here are ignored.
		try {
			if(File.Exists(AbsoluteFilePath)) {
				File.Delete(AbsoluteFilePath);
			}
		} catch { }

		yield return new WaitForEndOfFrame();

		try {
			byte[] encoded = tex.EncodeToPNG();
			File.WriteAllBytes(AbsoluteFilePath, encoded);
			Debug.Log("path:" + AbsoluteFilePath);

			StartCoroutine(CaptureWait());
		} catch {
			OpenInformation("t577");
			if(StudioTutorial.IsTutorial) {
				StudioTutorial.SetData(StudioTutorial.Phase.OpenAlbum);
				CloseCancel();
			}
		}
	}
	#endregion

	#region カメラモード
	/// <summary>
	/// Toggles camera mode. With no camera it reverts to off at once, and the device-switch button
	/// appears only when more than one camera exists. Starting hides wall and floor, shows the
	/// quad, plays the device at deviceCount and starts the setup and rotation coroutines.
	/// </summary>
	public void ClickChageCameraMode() {
		cameraMode = !cameraMode;

		if(cameraMode) {
			if(WebCamTexture.devices.Length == 0) {
				Debug.Log("カメラのデバイスが無い");
				ClickChangeDeviceButtone.SetActive(false);
				cameraMode = false;
				return;
			} else if(WebCamTexture.devices.Length > 1) {
				ClickChangeDeviceButtone.SetActive(true);
			}

			wall.SetActive(false);
			floor.SetActive(false);
			cameraQuad.SetActive(true);

			WebCamDevice device = WebCamTexture.devices[deviceCount];
			webCamTexture = new WebCamTexture(device.name, Screen.height, Screen.width);
			webCamTexture.Play();
			SetCameraModeText();
			StartCoroutine(InitializeCamera());
			StartCoroutine(UpdateSetRotation());
		} else {
			CameraModeEnd();
		}
	}

	private void SetCameraModeText() {
		// The label names the action the button will take: OFF while the camera runs, ON
		// otherwise.
		cameraModeText.text = cameraMode ? "OFF" : "ON";
	}

	public void CameraModeEnd() {
		cameraMode = false;
		SetCameraModeText();
		ClickChangeDeviceButtone.SetActive(false);
		
		wall.SetActive(true);
		floor.SetActive(true);
		if(webCamTexture != null) {
			webCamTexture.Stop();
		}
		cameraQuad.SetActive(false);
		deviceCount = 0;
	}

	/// <summary>
	/// Moves to the next camera with wraparound, e.g. with two devices 0 becomes 1 and 1 becomes 0,
	/// then starts a new texture and coroutines for it.
	/// </summary>
	public void ClickChangeDevice() {
		webCamTexture.Stop();

		deviceCount++;
		if(deviceCount >= WebCamTexture.devices.Length) {
			deviceCount = 0;
		}

		WebCamDevice device = WebCamTexture.devices[deviceCount];
		webCamTexture = new WebCamTexture(device.name, Screen.height, Screen.width);
		webCamTexture.Play();

		StartCoroutine(InitializeCamera());
		StartCoroutine(UpdateSetRotation());
	}

	/// <summary>
	/// Each frame, rotates the quad by the texture's reported video rotation and sets its y scale
	/// to 4.5 for device 0 or -4.5 for any other, mirroring the image vertically; the loop ends
	/// once camera mode is off.
	/// </summary>
	private IEnumerator UpdateSetRotation() {
		while(true) {
			if(!cameraMode) {
				break;
			}
			cameraQuad.transform.rotation = Quaternion.AngleAxis(webCamTexture.videoRotationAngle, Vector3.back);
			float scl = deviceCount == 0 ? 4.5f : -4.5f;
			if(cameraQuad.transform.localScale.y != scl) {
				cameraQuad.transform.SetLocalScaleY(scl);
			}
			yield return null;
		}
	}

	private IEnumerator InitializeCamera() {
		while(true) {
			// A WebCamTexture reports a 16x16 size until real frames arrive, so the material is
			// assigned only once it is larger; sorting order -500 places the feed behind renderers
			// with a higher order in the same layer.
			if(webCamTexture.width > 16 && webCamTexture.height > 16) {
				Renderer renderer = cameraQuad.GetComponent<Renderer>();
				renderer.material.mainTexture = webCamTexture;
				renderer.sortingOrder = -500;
				cameraQuadRotation = cameraQuad.transform.rotation;
				break;
			}
			yield return null;
		}
	}
	#endregion

	#region アルバム
	/// <summary>
	/// Rebuilds the path list from top-level files in the album folder whose names contain the
	/// extension; if listing fails, t578 is shown and the album still opens with whatever was
	/// collected, at page 0.
	/// </summary>
	public void OpenAlbum() {
		pathList.Clear();

		try {
			CreateFolder();
			string[] list = Directory.GetFiles(AbsoluteFolderPath, "*", SearchOption.TopDirectoryOnly);
			for(int i = 0; i < list.Length; i++) {
				if(!string.IsNullOrEmpty(list[i]) && list[i].Contains(extension)) {
					pathList.Add(list[i]);
				}
			}
		} catch {
			OpenInformation("t578");
		}

		currentPage = 0;
		SetAlbumItem();
		pictureListWindow.openFlag = true;
		StudioTutorial.SetData(StudioTutorial.Phase.AlbumDescription);
	}

	/// <summary>
	/// Clamps the page to the last one, (count - 1) / 4, then fills nodes for it. With 9 files the
	/// last page is 2, the first page reads 1/3, and page 2 shows only the ninth file. With 0
	/// files, (0 - 1) / 4 truncates to 0, so no node shows, both buttons hide and the text is 0/0.
	/// </summary>
	private void SetAlbumItem() {
		if(currentPage > (pathList.Count - 1) / pageItemNum) {
			currentPage = (pathList.Count - 1) / pageItemNum;
		}

		int nodeNum = 0;
		albumNodeBase.gameObject.SetActive(true);
		int maxNode = (currentPage + 1) * pageItemNum;
		if(maxNode > pathList.Count) {
			maxNode = pathList.Count;
		}

		for(int i = currentPage * pageItemNum; i < maxNode; i++) {
			// Nodes are cloned only when the pool is too small, so the pool never shrinks; the
			// template is switched on just for this pass and hidden afterwards.
			if(albumNodeList.Count <= nodeNum) {
				AlbumNode node = Instantiate(albumNodeBase);
				node.transform.SetParent(albumNodeBase.transform.parent, false);
				albumNodeList.Add(node);
			}
			albumNodeList[nodeNum].Initialize(pathList[i]);
			albumNodeList[nodeNum].gameObject.SetActive(true);
			nodeNum++;
		}
		maxNode = albumNodeList.Count;
		// Pooled nodes beyond this page's count are hidden rather than destroyed.
		for(int i = nodeNum; i < maxNode; i++) {
			albumNodeList[i].gameObject.SetActive(false);
		}
		
		albumNodeBase.gameObject.SetActive(false);

		prevButton.SetActive(currentPage > 0);
		nextButton.SetActive(currentPage < (pathList.Count - 1) / pageItemNum);

		if(pathList.Count > 0) {
			pageText.text = (currentPage + 1).ToString() + "/" + ((pathList.Count - 1) / pageItemNum + 1).ToString();
		} else {
			pageText.text = "0/0";
		}
	}

	public void ClickPrev() {
		currentPage--;
		SetAlbumItem();
	}

	public void ClickNext() {
		currentPage++;
		SetAlbumItem();
	}

	/// <summary>
	/// Remembers the file path for sharing and shows the album reward marker while fewer than 3
	/// album share rewards are counted.
	/// </summary>
	public void ClickAlbumNode(Texture tex, string path) {
		this.path = path;
		detailImage.texture = tex;
		albumShareRewardObject.SetActive(SaveData.Instance.shareAlbumRewardCount < 3);
		detailWindow.openFlag = true;
	}

	/// <summary>
	/// Only remembers the path; the file is removed in ClickDelete after confirmation.
	/// </summary>
	public void ClickAlbumDelete(Texture tex, string path) {
		this.path = path;
		deleteImage.texture = tex;
		deleteConfirmWindow.openFlag = true;
	}

	/// <summary>
	/// Deletes the remembered file, rescans the folder and redraws; if that emptied the last page,
	/// the clamp in SetAlbumItem moves back a page.
	/// </summary>
	public void ClickDelete() {
		if(File.Exists(path)) {
			File.Delete(path);
		}
		string[] list = Directory.GetFiles(AbsoluteFolderPath, "*", SearchOption.TopDirectoryOnly);
		pathList.Clear();
		for(int i = 0; i < list.Length; i++) {
			if(!string.IsNullOrEmpty(list[i]) && list[i].Contains(extension)) {
				pathList.Add(list[i]);
			}
		}

		SetAlbumItem();
		deleteConfirmWindow.openFlag = false;
		deleteFinishWindow.openFlag = true;
	}
	#endregion

	#region シェア
	/// <summary>
	/// Both share buttons show only when the main manager has a Twitter controller.
	/// </summary>
	private void InitializeShareButton() {
		bool active = MainManager.Instance.twitterController != null;
		captureShareButton.SetActive(active);
		albumShareButton.SetActive(active);
	}

	public void ClickCaptureShareButton() {
		// Sharing a capture needs at least one cat and one building placed in the studio;
		// otherwise t483 is shown.
		if(SaveData.Instance.GetCatNum(UseFlag.Studio) == 0 || SaveData.Instance.GetBuildingNum(UseFlag.Studio) == 0) {
			OpenInformation("t483");
			return;
		}

		ShareResultWindow.StartShare();
		byte[] encoded = tex.EncodeToPNG();
		// The post text alternates between keys s1_1 and s1_2. On success the reward is given only
		// if under 10 shares are counted and the marker is visible, yet the count rises on every
		// success and is reported along with whether a reward was added.
		MainManager.Instance.TweetImage(Localization.GetText("s1_" + (captureShareIdx + 1).ToString()), encoded, () => {
			Debug.Log("成功");
			ShareResultWindow.Success(() => {
				bool addFlag = false;
				if(SaveData.Instance.shareStudioRewardCount < 10 && captureShareRewardObject.activeSelf) {
					GetPadPointWindow.Open(3);
					addFlag = true;
				}
				SaveData.Instance.shareStudioRewardCount += 1;
				
				MainManager.Instance.SendShareHst(HstManager.ShareCategory.Studio, SaveData.Instance.shareStudioRewardCount, Overall.ShareType.Twitter, addFlag);
				captureShareRewardObject.SetActive(false);
			});
		}, () => {
			Debug.Log("失敗");
			ShareResultWindow.Failed(null);
		});
		// The index advances when the request is sent, not when it completes.
		captureShareIdx = (captureShareIdx + 1) % 2;
	}

	public void ClickAlbumShareButton() {
		ShareResultWindow.StartShare();
		// Reads the album file chosen in ClickAlbumNode; the same reward logic applies with keys
		// s2_1 and s2_2 and a cap of 3.
		byte[] data = File.ReadAllBytes(path);
		MainManager.Instance.TweetImage(Localization.GetText("s2_" + (albumShareIdx + 1).ToString()), data, () => {
			Debug.Log("成功");
			ShareResultWindow.Success(() => {
				bool addFlag = false;
				if(SaveData.Instance.shareAlbumRewardCount < 3 && albumShareRewardObject.activeSelf) {
					GetPadPointWindow.Open(3);
					addFlag = true;
				}
				SaveData.Instance.shareAlbumRewardCount += 1;
				
				MainManager.Instance.SendShareHst(HstManager.ShareCategory.Album, SaveData.Instance.shareAlbumRewardCount, Overall.ShareType.Twitter, addFlag);

				albumShareRewardObject.SetActive(false);
			});
		}, () => {
			Debug.Log("失敗");
			ShareResultWindow.Failed(null);
		});
		albumShareIdx = (albumShareIdx + 1) % 2;
	}
	#endregion

	private void OpenInformation(string key) {
		informationText.text = Localization.GetText(key);
		informationWindow.openFlag = true;
	}
}
