/*
 * Builds a collection screen with category tabs, a row of type filter buttons and a list of icons
 * for either buildings or badges, plus two detail popups. Open recolors the category frames and
 * then rebuilds the icons, with category 3 taking the badge path and every other category the
 * building path. Both paths call CreateTypeNode first, which can change the shared type field
 * before the icon list is fetched. ClickCategory and ClickTypeNode change category or type and
 * call Open again. Type buttons and icons are pooled: a hidden template is cloned only when the
 * pool is too short, and leftover clones are deactivated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CollectionWindow : MonoBehaviour
{
    [Header("リスト")]
    [SerializeField] Window listWindow;
    [SerializeField] Image[] catagoryFrameImages;

    [SerializeField] CollectionNode nodeBase;

    [SerializeField] Color frameOnColor = Color.white;
    [SerializeField] Color frameOffColor = Color.white;

    [SerializeField] InventoryTypeNode typeNodeBase;

    /// <summary>
    /// Pool of icon clones shared by the building and badge lists; only the first entries used by
    /// the last rebuild are active.
    /// </summary>
    List<CollectionNode> nodeList = new List<CollectionNode>();

    /// <summary>
    /// Tab index that Open compares against each frame image; 3 selects the badge list.
    /// </summary>
    int category = 0;
    /// <summary>
    /// Currently selected type filter; CreateTypeNode replaces it with the smallest available type
    /// when the category does not offer it.
    /// </summary>
    int type = 1;

    List<InventoryTypeNode> typeNodeList = new List<InventoryTypeNode>();


    [Header("詳細(家具)")]
    [SerializeField] Window detailWindow;
    [SerializeField] Text detailNameText;
    [SerializeField] Image detailIconImage;

    [SerializeField] GameObject[] detailRares;

    [SerializeField] GameObject detailCharmObject;
    [SerializeField] Text detailCharmText;
    [SerializeField] Image detailElementImage;

    [SerializeField] Image[] currencyImages;
    [SerializeField] Text priceText;

    MstBuilding mstBuilding;


    [Header("詳細(バッジ)")]
    [SerializeField] Window badgeDetailWindow;
    [SerializeField] Image badgeImage;
    [SerializeField] Text badgeNameText;
    [SerializeField] Text badgeDesText;



    /// <summary>
    /// A frame gets frameOnColor only when its index equals category, so with category 2 only the
    /// third frame is highlighted.
    /// </summary>
    public void Open()
    {
        for (int i = 0, max = catagoryFrameImages.Length; i < max; ++i)
        {
            catagoryFrameImages[i].color = (category == i) ? frameOnColor : frameOffColor;
        }

        if (category != 3)
        {
            CreateBuildingIcon();
        }
        else
        {
            CreateBadgeIcon();
        }

        listWindow.openFlag = true;
    }

    /// <summary>
    /// The category parameter shadows the field, so setting it to 4 for badges affects only the
    /// sprite category passed to the buttons, not the stored tab.
    /// </summary>
    void CreateTypeNode(int category, Func<MstBuilding, bool> checkFunc = null)
    {
        List<int> typeList = new List<int>();
        if (category != 3)
        {
            var list = MstData.GetMstBuildingFromCategory((MstData.BuildingCategory)category);

            // Entries for which checkFunc returns true are dropped before their types are
            // collected.
            if (checkFunc != null)
            {
                // Walks backwards so RemoveAt does not shift entries that have not been checked
                // yet.
                for (int i = list.Count - 1; i >= 0; --i)
                {
                    if(checkFunc(list[i]))
                    {
                        list.RemoveAt(i);
                    }
                }
            }

            // Collects each distinct type once; for types 2, 1, 2 the list becomes 2, 1 and then
            // 1, 2 after sorting.
            for (int i = 0, max = list.Count; i < max; ++i)
            {
                if (!typeList.Contains(list[i].type))
                {
                    typeList.Add(list[i].type);
                }
            }
        }
        else
        {
            // Badges always offer exactly types 1 and 2, and their buttons use sprite category 5
            // after the +1 below.
            category = 4;
            typeList.Add(1);
            typeList.Add(2);
        }

        typeList.Sort();

        // Example: with types 1, 3 and a stored type of 2, type becomes 1.
        if (!typeList.Contains(type))
        {
            type = typeList[0];
        }

        // The template is made active only while this method runs, so clones taken from it start
        // active, and it is hidden again at the end so it never shows as a button.
        typeNodeBase.gameObject.SetActive(true);

        for (int i = 0, max = typeList.Count; i < max; ++i)
        {
            // New buttons are cloned only when the pool is shorter than the type list, and each
            // clone is wired to ClickTypeNode once.
            if (typeNodeList.Count <= i)
            {
                var node = Instantiate(typeNodeBase);
                node.transform.SetParent(typeNodeBase.transform.parent, false);
                node.clickAction = ClickTypeNode;
                typeNodeList.Add(node);
            }
            // Passes category + 1, so building category 0 type 2 asks for the sprite
            // "type_icon_1_2".
            typeNodeList[i].Initialize(category + 1, typeList[i], typeList[i] == type);
            typeNodeList[i].gameObject.SetActive(true);
        }

        // Buttons left over from a category with more types are hidden, not destroyed.
        for (int i = typeList.Count, max = typeNodeList.Count; i < max; ++i)
        {
            typeNodeList[i].gameObject.SetActive(false);
        }

        typeNodeBase.gameObject.SetActive(false);
    }

    /// <summary>
    /// Clicking the type that is already selected does nothing, so the list is not rebuilt.
    /// </summary>
    void ClickTypeNode(int type)
    {
        if (this.type == type)
        {
            return;
        }

        this.type = type;

        Open();
    }

    /// <summary>
    /// Resets the type to 1, and CreateTypeNode falls back to the smallest type if the new category
    /// has no type 1.
    /// </summary>
    public void ClickCategory(int category)
    {
        this.category = category;

        type = 1;

        Open();
    }


    public void CreateBuildingIcon()
    {
        // CreateTypeNode runs first, so the list is fetched with the type it falls back to when the
        // category has no such type.
        CreateTypeNode(category);

        var list = MstData.GetMstBuildingFromCategoryAndType((MstData.BuildingCategory)category, type);

        // Orders the buildings by ascending id.
        list.Sort((a, b) =>
        {
            if (a.id < b.id)
            {
                return -1;
            }
            else if (a.id > b.id)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        });

        // count is kept apart from i because hidden event buildings take no slot, so the visible
        // icons stay packed at the front of the pool.
        int count = 0;

        nodeBase.gameObject.SetActive(true);

        for (int i = 0, max = list.Count; i < max; ++i)
        {
            if(CheckEventBuilding(list[i]))
            {
                continue;
            }

            if (nodeList.Count <= count)
            {
                var node = Instantiate(nodeBase);
                node.transform.SetParent(nodeBase.transform.parent, false);
                nodeList.Add(node);
            }
            nodeList[count].InitializeBuilding(list[i]);
            nodeList[count].gameObject.SetActive(true);
            count++;
        }

        for (int i = count, max = nodeList.Count; i < max; ++i)
        {
            nodeList[i].gameObject.SetActive(false);
        }

        nodeBase.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns true when the building should be left out of the list. Buildings with no event id
    /// are always shown. For an event group, the first building in the group's list that the player
    /// owns at least one of is the only one shown. Example: group 10, 11, 12 with only 11 owned
    /// shows 11 and hides 10 and 12. If none are owned, each building is shown only when its
    /// eventDisp is 1.
    /// </summary>
    bool CheckEventBuilding(MstBuilding mstBuilding)
    {
        if(mstBuilding.eventId <= 0)
        {
            return false;
        }

        var list = MstData.GetMstBuildingFromEventId(mstBuilding.eventId);
        for(int i = 0, max = list.Count; i < max; ++i)
        {
            if(SaveData.Instance.GetBuildingPossesionNum(list[i].id) > 0)
            {
                return list[i].id != mstBuilding.id;
            }
        }
        return mstBuilding.eventDisp != 1;
    }
    


    /// <summary>
    /// Type 1 lists achievement badges and type 2 lists the event badges stored in the save data;
    /// any other type leaves the icon list as it was.
    /// </summary>
    public void CreateBadgeIcon()
    {
        CreateTypeNode(category);

        if(type == 1)
        {
            var list = AchieveManager.AchieveList;
            int count = 0;

            nodeBase.gameObject.SetActive(true);

            for (int i = 0, max = list.Count; i < max; ++i)
            {
                if (nodeList.Count <= count)
                {
                    var node = Instantiate(nodeBase);
                    node.transform.SetParent(nodeBase.transform.parent, false);
                    nodeList.Add(node);
                }

                // The second argument is true when the badge's step is above the step reached for
                // its achievement type. Example: badge step 3 with saved step 2 passes true.
                int step = SaveData.Instance.GetAchieveStep(list[i].achieveType);
                nodeList[count].InitializeBadge(list[i].id, (list[i].step > step), false);
                nodeList[count].gameObject.SetActive(true);
                count++;
            }

            for (int i = count, max = nodeList.Count; i < max; ++i)
            {
                nodeList[i].gameObject.SetActive(false);
            }

            nodeBase.gameObject.SetActive(false);
        }
        else if( type == 2 )
        {
            int count = 0;
            var list = SaveData.Instance.eventBadgeList;


            nodeBase.gameObject.SetActive( true );

            for( int i = 0, max = list.Count; i < max; ++i )
            {
                if( nodeList.Count <= count )
                {
                    var node = Instantiate( nodeBase );
                    node.transform.SetParent( nodeBase.transform.parent, false );
                    nodeList.Add( node );
                }

                // Every saved event badge id is passed with false as the second argument and true
                // as the third.
                nodeList[ count ].InitializeBadge( list[ i ], false,true );
                nodeList[ count ].gameObject.SetActive( true );
                count++;
            }

            for( int i = count, max = nodeList.Count; i < max; ++i )
            {
                nodeList[ i ].gameObject.SetActive( false );
            }

            nodeBase.gameObject.SetActive( false );
        }
    }


    /// <summary>
    /// Keeps the building and fills the furniture detail popup before opening it.
    /// </summary>
    public void ClickInfo( MstBuilding mstBuilding )
    {
        this.mstBuilding = mstBuilding;

        detailNameText.text = mstBuilding.GetName();

        detailIconImage.sprite = SpriteAtlasHolder.Instance.GetShopIcon( mstBuilding );

        // Rarity marks are lit by count: rare 3 lights the first three objects.
        for (int i = 0, max = detailRares.Length; i < max; ++i)
        {
            detailRares[i].SetActive((mstBuilding.rare > i));
        }

        // The charm block is hidden when charm is 0 or less, and its text is updated only when it
        // is shown.
        detailCharmObject.SetActive((mstBuilding.charm > 0));
        if(mstBuilding.charm > 0)
        {
            detailCharmText.text = mstBuilding.charm.ToString();
        }

        if(mstBuilding.element > 0)
        {
            detailElementImage.gameObject.SetActive(true);
            detailElementImage.sprite = SpriteAtlasHolder.Instance.GetElementIcon(mstBuilding.element);
        }
        else
        {
            detailElementImage.gameObject.SetActive(false);
        }

        // The same currency icon from moneyType is put on every currency image.
        var sprite = SpriteAtlasHolder.Instance.GetCurrencyIcon((BuyManager.CurrencyType)mstBuilding.moneyType);
        for (int i = 0, max = currencyImages.Length; i < max; ++i)
        {
            currencyImages[i].sprite = sprite;
        }
        priceText.text = mstBuilding.money.ToString();
        

        detailWindow.openFlag = true;
    }


    /// <summary>
    /// バッジ詳細
    /// </summary>
    public void ClickInfo( int badgeId, bool isEvent )
    {
        // If no badge data is found, the popup is not opened and its fields keep their previous
        // values.
        MstBadge mstBadge = MstData.GetMstBadge( badgeId, isEvent );

        if( mstBadge == null )
        {
            return;
        }

        badgeImage.sprite = SpriteAtlasHolder.Instance.GetBadgeIcon( badgeId, isEvent );
        badgeNameText.text = mstBadge.GetName();
        badgeDesText.text = mstBadge.GetDes();

        badgeDetailWindow.openFlag = true;
    }
}


/// <summary>
/// A type filter button that stores its type, shows a sprite named from the category and type, and
/// passes the type to clickAction when clicked.
/// </summary>
public class InventoryTypeNode : MonoBehaviour
{
    [SerializeField] Image typeImage;
    [SerializeField] GameObject selectObject;

    public Action<int> clickAction;

    public int type
    {
        get;
        private set;
    }

    public void Initialize(int category, int type, bool isSelect)
    {
        this.type = type;

        // Example: category 5 and type 2 load the sprite "type_icon_5_2".
        typeImage.sprite = SpriteAtlasHolder.Instance.GetUISprite("type_icon_" + category.ToString() + "_" + type.ToString());

        selectObject.SetActive(isSelect);
    }

    public void Click()
    {
        if (clickAction != null)
        {
            clickAction(type);
        }
    }
}
