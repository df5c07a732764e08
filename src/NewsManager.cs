/*
 * Drives the news and present inbox: it fetches entries from the news server, builds a pooled list
 * of NewsNode rows, shows a detail pane for the chosen entry, and marks entries read, deletes them
 * or claims attached items. Every server call goes through JsonController with a success and a
 * failure callback. The shared isConnect flag lets only one request run at a time. Initialize and
 * AutoGetNewsSuccess run the automatic open path through the base window's isReady/isLoadSuccess
 * flags. Open, Delete and the click handlers serve the manual path, and GetNewsSuccess rebuilds
 * the list and opens it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JALNEDOR;
using JALNEDOR.Json;

//お知らせ
public class NewsManager : AutoOpenWindow
{
    /// <summary>
    /// Static, so it is shared by all instances: once set after the first non-tutorial fetch, later
    /// auto-fetches never ask to open the window again.
    /// </summary>
    static bool isInitialize = false;
    /// <summary>
    /// Set when a request starts and cleared in both its success and failure callbacks; handlers
    /// return early while it is true.
    /// </summary>
    bool isConnect = false;

    [SerializeField]
    Window listWindow;
    [SerializeField]
    NewsNode newsItembase;
    [SerializeField]
    GameObject noNewsObject;
    [SerializeField]
    GameObject checkMarkObject;
    /// <summary>
    /// Pool of cloned rows reused across refreshes; rows beyond the current entry count are hidden,
    /// not destroyed.
    /// </summary>
    List<NewsNode> newsItemList = new List<NewsNode>();

    [SerializeField]
    Window detailWindow;
    [SerializeField]
    Text dateLabel;
    [SerializeField]
    Text titleLabel;
    [SerializeField]
    Text textLabel;
    [SerializeField]
    GameObject updateButton;
    [SerializeField]
    GameObject presentWarningObject;
    [SerializeField]
    GameObject presentButton;
    [SerializeField]
    GameObject defaultObject;
    [SerializeField]
    GameObject presentObject;
    [SerializeField]
    Image presentImage;
    [SerializeField]
    Text presentText;
    [SerializeField]
    GameObject[] imageObjects;
    [SerializeField]
    Image spriteImage;
    /// <summary>
    /// Created on first use in OpenDetail and reused for later image loads.
    /// </summary>
    AssetResourcesLoader<Sprite> imageLoader = null;

    /// <summary>
    /// The row last clicked; OpenDetail, SetReadSuccess and the present claim all read its newsDto.
    /// </summary>
    NewsNode currentNewsItem = null;

    const string NewsDeviceId = "deviceId";
    const string NewsMstId = "mstId";

    [System.Serializable]
    public class MstNewsDto
    {
        public int id;
        public int type = 0;
        public string title_jp;
        public string title_en;
        public string text_jp;
        public string text_en;
        public int item_category;
		public int item_id;
		public int item_volume;
        public int image_id;
        public int update_ver;
		public string insert_datetime;
        System.DateTime datetime = default(System.DateTime);
        /// <summary>
        /// Parses insert_datetime once and caches it; if the parsed value equals default(DateTime)
        /// it is parsed again on each access, and DateTime.Parse throws on text it cannot read.
        /// </summary>
        public System.DateTime InsertDatetime { get { if (datetime == default(System.DateTime)) { datetime = System.DateTime.Parse(insert_datetime); } return datetime; } }
        public int read;
        /// <summary>
        /// True only for an unread entry with a positive category and volume, so claiming (which
        /// sets read to 1) makes it false.
        /// </summary>
        public bool IsItem() { return item_category > 0 && item_volume > 0 && read == 0; }
    }

    [System.Serializable]
    public class NewsJson : JsonBase
    {
        public List<MstNewsDto> newsList;
        public List<MstNewsDto> presentList;

        /// <summary>
        /// Merges both lists and sorts newest first: the comparer returns -1 when a is later, so
        /// with dates D1 &gt; D2, the D1 entry comes first. List.Sort is not stable, so entries
        /// with equal times may appear in any order.
        /// </summary>
        public List<MstNewsDto> GetList() {
            List<MstNewsDto> l = new List<MstNewsDto> ();
            l.AddRange (newsList);
            l.AddRange (presentList);
            l.Sort ((MstNewsDto a, MstNewsDto b) => {
				if (a.InsertDatetime > b.InsertDatetime) {
					return -1;
				} else if (a.InsertDatetime < b.InsertDatetime) {
					return 1;
				}
				return 0;
			});
            return l; 
        }
    }

    NewsJson newsJson = null;

    [SerializeField]
    GetWindow getWindow;

    public override void Initialize()
    {
        isConnect = true;
        // On failure the window is still marked ready but not loaded, so the auto-open step can
        // move on without showing the news.
        new JsonController<NewsJson>(Url.News("GetNews"), AutoGetNewsSuccess, () => { isReady = true; isLoadSuccess = false; isConnect = false; }, new object[]{ "generate_id", MainManager.User.GenerateId, "os", 0});
    }

    void AutoGetNewsSuccess(NewsJson jo)
    {
        isReady = true;
        newsJson = jo;
        isConnect = false;
        int count = 0;
        bool isReadAll = true;
        if (jo != null)
        {
            List<MstNewsDto> list = jo.GetList();
            newsItembase.gameObject.SetActive(true);
            for (int i = 0, iLen = list.Count; i < iLen; i++)
            {
                if (list[i] == null)
                {
                   continue;
                }
                if (newsItemList.Count <= count)
                {
                    NewsNode node = Instantiate<NewsNode>(newsItembase);
                    node.transform.SetParent(newsItembase.transform.parent, false);
                    newsItemList.Add(node);
                }
                // Initialize runs before the &&, so every row is set up even after an unread entry
                // has turned isReadAll false; its result counts as "already read".
                isReadAll = newsItemList[count].Initialize(list[i]) && isReadAll;
                newsItemList[count].gameObject.SetActive(true);
                count++;
            }
        }
        for (int i = count, iLen = newsItemList.Count; i < iLen; i++)
        {
            newsItemList[i].gameObject.SetActive(false);
        }
        // The template row is hidden after cloning so it never shows as an entry itself.
        newsItembase.gameObject.SetActive(false);

        noNewsObject.SetActive(count == 0);
        // The check mark is shown when the always-open setting is off, the inverse of the saved
        // flag.
        checkMarkObject.SetActive(!SaveData.Instance.alwaysOpenNews);

        UINotice.SetNotice(UINoticeType.UnreadNews, !isReadAll);

        if (!MainTutorial.IsTutorial)
        {
            // Requests the auto-open when some entry is unread, or when the user chose always-open
            // and there is at least one entry, but only on the first fetch. Example: first fetch,
            // 2 entries, all read, alwaysOpenNews true gives true; a later fetch gives false.
            // During the tutorial neither flag is touched.
            isLoadSuccess = (!isReadAll || (SaveData.Instance.alwaysOpenNews && count > 0)) && !isInitialize;
            isInitialize = true;
        }
    }

    protected override void OpenWindow()
    {
        // Clearing first keeps repeated opens from stacking listeners; the added listener removes
        // itself after calling Next once.
        listWindow.closeCompleteEvent.RemoveAllListeners();
        listWindow.closeCompleteEvent.AddListener(() => { Next(); listWindow.closeCompleteEvent.RemoveAllListeners(); });
        listWindow.openFlag = true;
    }

	public void Open ()
    {
        if (isConnect) { return; }
        isConnect = true;
        new JsonController<NewsJson>(Url.News("GetNews"), GetNewsSuccess,() => { isConnect = false;}, new object[]{ "generate_id", MainManager.User.GenerateId, "os", 0});
	}

	/// <summary>
	/// Shared success handler for Open and Delete: Delete's response has the same shape, so the
	/// list is rebuilt from it and shown again.
	/// </summary>
	void GetNewsSuccess (NewsJson jo) {
        newsJson = jo;
        isConnect = false;
        int count = 0;
        bool isReadAll = true;
        if (jo != null)
        {
            List<MstNewsDto> list = jo.GetList();
            newsItembase.gameObject.SetActive(true);
            for (int i = 0, iLen = list.Count; i < iLen; i++)
            {
                if (list[i] == null)
                {
                   continue;
                }
                if (newsItemList.Count <= count)
                {
                    NewsNode node = Instantiate<NewsNode>(newsItembase);
                    node.transform.SetParent(newsItembase.transform.parent, false);
                    newsItemList.Add(node);
                }
                isReadAll = newsItemList[count].Initialize(list[i]) && isReadAll;
                newsItemList[count].gameObject.SetActive(true);
                count++;
            }
        }
        for (int i = count, iLen = newsItemList.Count; i < iLen; i++)
        {
            newsItemList[i].gameObject.SetActive(false);
        }
        newsItembase.gameObject.SetActive(false);

        noNewsObject.SetActive(count == 0);
        checkMarkObject.SetActive(!SaveData.Instance.alwaysOpenNews);

        UINotice.SetNotice(UINoticeType.UnreadNews, !isReadAll);

        listWindow.openFlag = true;
    }

    public void ClickCheckBox()
    {
        SaveData.Instance.alwaysOpenNews = !SaveData.Instance.alwaysOpenNews;
        checkMarkObject.SetActive(!SaveData.Instance.alwaysOpenNews);
    }

    public void ClickNode(NewsNode newsItem)
    {
        currentNewsItem = newsItem;
        // No SetRead request is sent for entries already read, entries with a claimable item
        // (their read flag is set by ClickGetPresent), or entries whose update_ver is above 23;
        // these open the detail at once.
        if (currentNewsItem.newsDto.read == 1 || currentNewsItem.newsDto.IsItem() || currentNewsItem.newsDto.update_ver > 23)
        {
            OpenDetail();
            return;
        }
        if (isConnect) { return; }
        isConnect = true;
        // The same type/id pair identifies the entry on the server; type 1 and 2 also pick the
        // news or present list in ClickDeleteNode.
        new JsonController<JsonBase>(Url.News("SetRead"), SetReadSuccess, () => { isConnect = false; }, new object[]{ "generate_id", MainManager.User.GenerateId, "type", currentNewsItem.newsDto.type, "id", currentNewsItem.newsDto.id});
    }

    void SetReadSuccess(JsonBase jo)
    {
        isConnect = false;
        currentNewsItem.newsDto.read = 1;
        currentNewsItem.Initialize(currentNewsItem.newsDto);
        // Recomputes the unread badge from the visible rows only, since hidden pooled rows may
        // still hold stale entries.
        bool isUnread = false;
        for (int i = 0, iLen = newsItemList.Count; i < iLen; i++)
        {
            if (!newsItemList[i].gameObject.activeSelf)
            {
                continue;
            }
            if (newsItemList[i].isUnread)
            {
                isUnread = true;
                break;
            }
        }
        UINotice.SetNotice(UINoticeType.UnreadNews, isUnread);
        OpenDetail();
    }

    void OpenDetail()
    {
        // English dates get a " (JST)" suffix; Japanese dates do not.
        dateLabel.text = SaveData.Instance.japanese ? currentNewsItem.newsDto.InsertDatetime.ToString("yyy/M/d") : currentNewsItem.newsDto.InsertDatetime.ToString("MMM/d/yyy") + " (JST)";
        // Type 1 has localized text; type 2 uses only the _jp fields; any other type leaves the
        // labels as they were from the previous entry.
        if (currentNewsItem.newsDto.type == 1)
        {
            titleLabel.text = SaveData.Instance.japanese ? currentNewsItem.newsDto.title_jp : currentNewsItem.newsDto.title_en;
            textLabel.text = SaveData.Instance.japanese ? currentNewsItem.newsDto.text_jp : currentNewsItem.newsDto.text_en;
        }
        else if (currentNewsItem.newsDto.type == 2)
        {
            titleLabel.text = currentNewsItem.newsDto.title_jp;
            textLabel.text = currentNewsItem.newsDto.text_jp;
        }
        // Turns literal backslash-n sequences from the server into real line breaks and pads the
        // text with one newline on each side.
        textLabel.text = "\n" + textLabel.text.Replace("\\n", "\n") + "\n";
		updateButton.SetActive(currentNewsItem.newsDto.update_ver > 23);
        presentObject.SetActive(false);
        presentButton.SetActive(false);
        presentWarningObject.SetActive(false);
		// A claimable item shows the claim button only when no update is needed and a sprite
		// exists for it; a missing sprite shows the update button and the warning instead.
		if (currentNewsItem.newsDto.IsItem()) {
			if (!updateButton.activeSelf) {
				presentImage.sprite = BuyManager.GetSprite ((BuyManager.Category)currentNewsItem.newsDto.item_category, currentNewsItem.newsDto.item_id, false);
				if (presentImage.sprite == null) {
					updateButton.SetActive (true);
					presentWarningObject.SetActive (true);
				} else {
                    presentText.text = "+" + currentNewsItem.newsDto.item_volume.ToString();
                    presentObject.SetActive(true);
                    presentButton.SetActive(true);
                }
			} else {
				presentWarningObject.SetActive (true);
			}
		}
        bool isImageObject = false;
        // Pictures are skipped while a present is shown. image_id picks a built-in object by index
        // image_id - 1, so id 3 activates imageObjects[2] and hides the rest.
        if (currentNewsItem.newsDto.image_id > 0 && !presentObject.activeSelf)
        {
            for (int i = 0, iLen = imageObjects.Length; i < iLen; i++)
            {
                if (imageObjects[i] == null)
                {
                    continue;
                }
                imageObjects[i].SetActive(i == currentNewsItem.newsDto.image_id - 1);
                if (imageObjects[i].activeSelf)
                {
                    isImageObject = true;
                }
            }
            spriteImage.gameObject.SetActive(false);
            // When no built-in object matches, a sprite named "news_" plus the id is loaded from
            // the asset bundle; spriteImage stays hidden until a non-null sprite arrives.
            if (!isImageObject)
            {
                // Marked true before the load finishes, so the default art stays hidden even if
                // the load then yields nothing.
                isImageObject = true;
                if (imageLoader == null)
                {
                    imageLoader = new AssetResourcesLoader<Sprite>(SaveData.AssetBundle, string.Empty);
                }
                imageLoader.Load("news_" + currentNewsItem.newsDto.image_id.ToString(), (Sprite r) =>
                {
                    if (r == null)
                    {
                        return;
                    }
                    spriteImage.gameObject.SetActive(true);
                   spriteImage.sprite = r;
               }, -1);
            }
        } else {
            for (int i = 0, iLen = imageObjects.Length; i < iLen; i++)
            {
                if (imageObjects[i] == null)
                {
                    continue;
                }
                imageObjects[i].SetActive(false);
            }
            spriteImage.gameObject.SetActive(false);
        }

        // The default art shows only when there is neither a picture nor a present.
        defaultObject.SetActive(!isImageObject && !presentObject.activeSelf);
        
        detailWindow.openFlag = true;
    }

    public void CloseDetail()
    {
        // Blocked during a request so the pane cannot close while a read or claim response is
        // still pending.
        if (isConnect) { return; }
        detailWindow.openFlag = false;
    }

    public void OpenStore()
    {
        Application.OpenURL("market://details?id=com.obveza.catdays");
    }

    public void ClickDeleteRead()
    {
        if (isConnect || newsJson == null) { return; }
        // Collects the ids of read entries as a comma list, e.g. read ids 4 and 7 give "4,7".
        string news = string.Empty;
        if (newsJson.newsList != null && newsJson.newsList.Count > 0)
        {
            for (int i = 0, iLen = newsJson.newsList.Count; i < iLen; i++)
            {
                if (newsJson.newsList[i].read == 1)
                {
                    if (!string.IsNullOrEmpty(news)){ news += ","; }
                    news += newsJson.newsList[i].id.ToString();
                }
            }
        }
        string present = string.Empty;
        if (newsJson.presentList != null && newsJson.presentList.Count > 0)
        {
            for (int i = 0, iLen = newsJson.presentList.Count; i < iLen; i++)
            {
                if (newsJson.presentList[i].read == 1)
                {
                    if (!string.IsNullOrEmpty(present)) { present += ","; }
                    present += newsJson.presentList[i].id.ToString();
                }
            }
        }
        // Nothing is sent when neither list has a read entry.
        if (string.IsNullOrEmpty(news) && string.IsNullOrEmpty(present))
        {
            return;
        }
        Delete(news, present);
    }

    public void ClickDeleteNode(NewsNode newsNode)
    {
        if (isConnect) { return; }
        string news = string.Empty;
        string present = string.Empty;
        // An entry whose type is neither 1 nor 2 leaves both strings empty, so Delete does
        // nothing.
        if (newsNode.newsDto.type == 1)
        {
            news = newsNode.newsDto.id.ToString();
        }
        else if (newsNode.newsDto.type == 2)
        {
            present = newsNode.newsDto.id.ToString();
        }
        Delete(news, present);
    }

    void Delete(string news, string present)
    {
        // Rechecks both guards because ClickDeleteRead and ClickDeleteNode call it.
        if (isConnect || (string.IsNullOrEmpty(news) && string.IsNullOrEmpty(present))) { return; }
        isConnect = true;
        new JsonController<NewsJson>(Url.News("SetDelete"), GetNewsSuccess, () => { isConnect = false; }, new object[]{ "generate_id", MainManager.User.GenerateId, "news", news, "present", present, "os", 0});
    }

    public void ClickGetPresent()
    {
        if (isConnect || currentNewsItem == null) { return; }
        isConnect = true;
        // Claiming uses the same SetRead call as ClickNode; the item is granted only after the
        // server accepts it.
        new JsonController<JsonBase>(Url.News("SetRead"), GetPresentSuccess, () => { isConnect = false; }, new object[]{ "generate_id", MainManager.User.GenerateId, "type", currentNewsItem.newsDto.type, "id", currentNewsItem.newsDto.id});
    }

    void GetPresentSuccess(JsonBase jo)
    {
        // Marks the entry read and reopens the detail first; with read now 1, IsItem is false, so
        // the reopened pane no longer offers the claim button.
        SetReadSuccess(jo);
        if (currentNewsItem == null) { return; }
        // Adds the item locally and shows it in the get window, using the category, id and volume
        // from the claimed entry.
        BuyManager.AddItem((BuyManager.Category)currentNewsItem.newsDto.item_category, currentNewsItem.newsDto.item_id, currentNewsItem.newsDto.item_volume);
        getWindow.Open(new BuyManager.Item[] { new BuyManager.Item((BuyManager.Category)currentNewsItem.newsDto.item_category, currentNewsItem.newsDto.item_id, currentNewsItem.newsDto.item_volume) });
    }
}
