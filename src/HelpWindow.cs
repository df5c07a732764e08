/*
 * Holds a fixed table of help pages, each an image id filed under a category and a page number,
 * plus the window that shows them. Open lists one node per distinct category. ClickNode,
 * OpenDetail and CheckFirstOpenDetail open a detail view that pages through one category with prev
 * and next buttons. Those entry points and UpdateDetail share currentCategory, currentHelpNum and
 * currentPage, and each entry point sets all three before calling UpdateDetail. Nodes and page
 * icons are cloned from templates and pooled, so later opens reuse or hide them and never destroy
 * them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HelpWindow : MonoBehaviour
{
    /// <summary>
    /// One help page. Pages of a category are numbered from 1, and imageId selects the sprite
    /// through GetHelpSprite.
    /// </summary>
    public class Help
    {
        public int imageId;   // 画像id
        public int category;  // カテゴリ
        public int page;      // ページ
        public Help(int imageId, int category, int page)
        {
            this.imageId = imageId;
            this.category = category;
            this.page = page;
        }
    }

    // ヘルプデータ
    public static readonly List<Help> HelpList = new List<Help>()
    {
        new Help(1, 1, 1),
        new Help(2, 1, 2),
        new Help(3, 2, 1),
        new Help(4, 2, 2),
        new Help(5, 3, 1),
        new Help(6, 4, 1),
        new Help(7, 4, 2),
        new Help(8, 5, 1),
        new Help(9, 6, 1),
        new Help(10, 6, 2),
        new Help(11, 7, 1),
        new Help(12, 8, 1),
        new Help(13, 8, 2),
        new Help(14, 8, 3),
        new Help(15, 9, 1),
        new Help(16, 9, 2),
        new Help(17, 10, 1),
        new Help(18, 11, 1),
        new Help(19, 12, 1),
        new Help(20, 12, 2),
        new Help(21, 13, 1),
        new Help(22, 13, 2),
        new Help(23, 14, 1),
        new Help(24, 16, 1),
        new Help(25, 17, 1),
        new Help(26, 17, 2),
        new Help(27, 17, 3),
        new Help(28, 18, 1),
        new Help(29, 19, 1),
        new Help(30, 19, 2),
        new Help(31, 19, 3),
        new Help(32, 19, 4),
        new Help(33, 20, 1),
        new Help(34, 20, 2),
        new Help(35, 21, 1),
        new Help(36, 21, 2),
        new Help(37, 21, 3),
        new Help(38, 21, 4),
        new Help(39, 21, 5),
        new Help(40, 21, 6),
        new Help(41, 21, 7),
        new Help(42, 21, 8),
        new Help(43, 21, 9),
        new Help(44, 21, 10),
        new Help(45, 1, 3),
        new Help(46, 15, 1),
        new Help(47, 22, 1),
        new Help(48, 22, 2),
        new Help(49, 22, 3),
        new Help(50, 23, 1),
        new Help(51, 23, 2),
        new Help(52, 19, 5),
    };

    // 居場所データ
    // ヘルプが開かれる場所
    public enum DispPlace
    {
        /// <summary>
        /// The numeric value of each place doubles as the key for the unread-help flag in
        /// CheckFirstOpenDetail.
        /// </summary>
        Gacha,
        DressUp,
    }
    /// <summary>
    /// Maps a screen to the help category shown automatically there.
    /// </summary>
    public class Disp
    {
        public DispPlace place;
        public int category;
        public Disp(DispPlace place, int category)
        {
            this.place = place;
            this.category = category;
        }
    }
    public static readonly List<Disp> DispList = new List<Disp>()
    {
        new Disp(DispPlace.Gacha, 22),
        new Disp(DispPlace.DressUp, 23),
    };

    // ヘルプダータ取得
    public static Help GetHelp(int category, int page)
    {
        // Does a linear scan and returns the first entry that matches both the category and the
        // page, or null. UpdateDetail uses the result without checking it, so every page from 1 to
        // a category's page count must exist in HelpList.
        var count = HelpList.Count;
        for (var i = 0; i < count; i++)
        {
            if (HelpList[i].category == category && HelpList[i].page == page)
            {
                return HelpList[i];
            }
        }
        return null;
    }

    // ヘルプダータ(カテゴリだけ)取得
    public static List<int> GetHelpCategory()
    {
        var list = new List<int>();
        var count = HelpList.Count;
        for (var i = 0; i < count; i++)
        {
            // Keeps each category once. The table has categories 1 through 23, so Open builds 23
            // nodes.
            if (!list.Contains(HelpList[i].category))
            {
                list.Add(HelpList[i].category);
            }
        }
        list.Sort();
        return list;
    }
    // ヘルプダータ(リスト)取得
    public static List<Help> GetHelpListFromCategory(int category)
    {
        var list = new List<Help>();
        var count = HelpList.Count;
        for (var i = 0; i < count; i++)
        {
            if (HelpList[i].category == category)
            {
                list.Add(HelpList[i]);
            }
        }

        // ヘルプ順ソート
        list.Sort(delegate (Help a, Help b)
        {
            // 比較用配列
            int[] cmp = new int[] { a.page, b.page, a.imageId, b.imageId };
            for (int i = 0, n = cmp.Length; i < n; i += 2)
            {
                int ai = cmp[i], bi = cmp[i + 1];
                if (ai < bi)
                {
                    return -1;
                }
                else if (ai > bi) //ascending
                {
                    return +1;
                }
            }
            return 0;
        });
        return list;
    }

    // 居場所
    public static int GetDispCategory(DispPlace place)
    {
        // Returns the first matching category, or -1 when the place is not in DispList. OpenDetail
        // treats -1 as nothing to show.
        var count = DispList.Count;
        for(var i = 0; i < count; i++)
        {
            if (DispList[i].place == place)
            {
                return DispList[i].category;
            }
        }
        return -1;
    }

    [SerializeField]
    Window listWindow;
    [SerializeField]
    HelpNode nodeBase;
    List<HelpNode> nodeList = new List<HelpNode>();        
    
    [SerializeField]
    Window detailWindow;
    [SerializeField]
    Image detailImage;
    [SerializeField]
    Image pageIconBase;
    List<Image> pageIconList = new List<Image>();
    [SerializeField]
    GameObject prevButton;
    [SerializeField]
    GameObject nextButton;
    /// <summary>
    /// The number of pages in the current category. currentPage is zero-based and runs from 0 to
    /// currentHelpNum - 1.
    /// </summary>
    int currentHelpNum = 0;
    int currentCategory = 0;
    int currentPage = 0;
    [SerializeField]
    Color selectColor = Color.white;
    [SerializeField]
    Color otherColor = Color.white;

    public void Open()
    {
        var list = GetHelpCategory();

        // The template is activated so that its clones start active, then it is hidden again after
        // the loop. Nodes beyond the current category count are hidden instead of destroyed.
        nodeBase.gameObject.SetActive(true);
        for(var i = 0; i < list.Count; i++)
        {
            if(nodeList.Count <= i)
            {
                var node = Instantiate(nodeBase);
                node.transform.SetParent(nodeBase.transform.parent, false);
                nodeList.Add(node);
            }
            nodeList[i].Initialize(list[i]);
            nodeList[i].gameObject.SetActive(true);
        }
        for(var i = list.Count; i < nodeList.Count; i++)
        {
            nodeList[i].gameObject.SetActive(false);
        }
        nodeBase.gameObject.SetActive(false);

        listWindow.openFlag = true;
    }

    public void CheckFirstOpenDetail(DispPlace place)
    {
        // まだ読んでいない場合は開く
        if (SaveData.Instance.CheckUnreadHelp((int)place))
        {
            OpenDetail(place);
            SaveData.Instance.SetHelp((int)place);
        }
    }

    public void OpenDetail(DispPlace place)
    {
        var category = GetDispCategory(place);
        // カテゴリが見つからなければ開かない
        if(category <= 0)
        {
            return;
        }

        currentCategory = category;
        currentHelpNum = GetHelpListFromCategory(category).Count;
        currentPage = 0;
        UpdateDetail();
        detailWindow.openFlag = true;
    }

    public void ClickNode(int category)
    {
        currentCategory = category;
        currentHelpNum = GetHelpListFromCategory(category).Count;
        currentPage = 0;
        UpdateDetail();
        detailWindow.openFlag = true;
    }

    public void ClickPrev()
    {
        // The bounds checks match the button visibility set in UpdateDetail, so the page never
        // leaves the range 0 to currentHelpNum - 1.
        if(currentPage <= 0)
        {
            return;
        }
        currentPage--;
        UpdateDetail();
    }

    public void ClickNext()
    {
        if(currentPage >= currentHelpNum - 1)
        {
            return;
        }
        currentPage++;
        UpdateDetail();
    }

    void UpdateDetail()
    {
        // Creates or reuses one icon per page, highlights the current page and hides the rest.
        // With 3 pages on page index 1, only the middle icon gets selectColor.
        pageIconBase.gameObject.SetActive(true);
        for(int i = 0; i < currentHelpNum; i++)
        {
            if(pageIconList.Count <= i)
            {
                var icon = Instantiate(pageIconBase);
                icon.transform.SetParent(pageIconBase.transform.parent, false);
                pageIconList.Add(icon);
            }
            pageIconList[i].color = (i == currentPage) ? selectColor : otherColor;
            pageIconList[i].gameObject.SetActive(true);
        }
        for(int i = currentHelpNum; i < pageIconList.Count; i++)
        {
            pageIconList[i].gameObject.SetActive(false);
        }
        pageIconBase.gameObject.SetActive(false);
        // Moves the next button's parent to the end of its own parent's child list on every
        // refresh, after any icons cloned here have been appended.
        nextButton.transform.parent.SetAsLastSibling();


        prevButton.SetActive(currentPage > 0);
        nextButton.SetActive(currentPage < currentHelpNum - 1);
        // currentPage is zero-based and pages are numbered from 1, hence the + 1.
        var help = GetHelp(currentCategory, currentPage + 1);
        detailImage.sprite = GetHelpSprite(help.imageId, SaveData.Instance.japanese);
    }

    public static Sprite GetHelpSprite(int id, bool isJapanese)
    {
        // Builds a Resources path. For example, id 5 in Japanese gives "Help/jp/help_5_jp", and in
        // English "Help/en/help_5_en". Resources.Load returns null when there is no sprite at the
        // path.
        var resourceName = "help_" + id;
        string languageDir;
        if(isJapanese)
        {
            resourceName += "_jp";
            languageDir = "jp/";
        }
        else
        {
            resourceName += "_en";
            languageDir = "en/";
        }
        var path = "Help/" + languageDir + resourceName;
        return Resources.Load<Sprite>(path);
    }
}
