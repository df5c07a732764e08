/*
 * Looks up sprites for shop buildings, dresses, currencies, elements, badges, cats, puzzle pieces
 * and gacha capsules from sprite atlases. Atlases assigned in the Inspector cover the default set,
 * and further atlases handed in through AddSrvAtlas are sorted by name into per-kind lists. Master
 * data records carry an atlas number: 0 means the Inspector atlas, any other number selects the
 * added atlas whose name is the kind prefix plus that number, and no match returns null. The first
 * instance to wake becomes the shared Instance, so added atlases must go to that one.
 */
using UnityEngine;
using UnityEngine.U2D;
using System.Collections.Generic;

public class SpriteAtlasHolder : MonoBehaviour
{
    public static SpriteAtlasHolder Instance = null;
    /// <summary>
    /// Later instances leave Instance unchanged.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }
    [SerializeField]
    private SpriteAtlas shopAtlas;
    private const string ShopIconName = "building_";
    private const string DressIconName = "dress_icon_";
    [SerializeField]
    private SpriteAtlas uiAtlas;
    private SpriteAtlas srvUiAtlas;
    private const string ElementIconName = "attribute_icon_";
    private const string BadgeIconName = "icon_badge_";
    private const string EventBadgeIconName = "icon_event_badge_";
    [SerializeField]
    private SpriteAtlas catAtlas;
    [SerializeField]
    private SpriteAtlas puzzleAtlas;
    [SerializeField]
    private SpriteAtlas objectAtlas;
    private const string ShopIconAtlasName = "ShopIconAtlas_";
    private const string CatAtlasName = "CatAtlas_";
    private const string UIAtlasName = "UIAtlas";
    private const string BadgeAtlasName = "BadgeAtlas_";

    /// <summary>
    /// Building id 12 resolves to sprite "building_12".
    /// </summary>
    public Sprite GetShopIcon(MstBuilding mstBuilding)
    {
        return GetShopIcon(ShopIconName + mstBuilding.id.ToString(), mstBuilding.atlas);
    }

    public Sprite GetShopIcon(string name, int atlas)
    {
        if (atlas == 0)
        {
            return shopAtlas.GetSprite(name);
        }

        // With atlas 3 only an atlas named exactly "ShopIconAtlas_3" matches; if several share
        // that name, the first one added wins.
        for (int i = 0, max = shopAtlasList.Count; i < max; i++)
        {
            if (shopAtlasList[i].name == ShopIconAtlasName + atlas.ToString())
            {
                return shopAtlasList[i].GetSprite(name);
            }
        }
        
        return null;
    }

    private List<SpriteAtlas> shopAtlasList = new List<SpriteAtlas>();

    /// <summary>
    /// Dress icons share the shop atlases and their numbering; only the sprite prefix differs.
    /// </summary>
    public Sprite GetDressIcon(MstDress mstDress)
    {
        return GetShopIcon(DressIconName + mstDress.id.ToString(), mstDress.atlas);
    }

    public Sprite GetCurrencyIcon(BuyManager.CurrencyType currencyType)
    {
        string name = string.Empty;
        switch(currencyType)
        {
            case BuyManager.CurrencyType.Coin:
                name = "coin_s";
                break;

            case BuyManager.CurrencyType.Diamond:
                name = "diamond_s";
                break;

            case BuyManager.CurrencyType.PadPoint:
                name = "image_2";
                break;
            
            case BuyManager.CurrencyType.StageStar:
                name = "star_1";
                break;
        }

        return uiAtlas.GetSprite(name);
    }

    public Sprite GetElementIcon(int id)
    {
        return uiAtlas.GetSprite(ElementIconName + id.ToString());
    }

    /// <summary>
    /// Unknown badge ids return null before any atlas is read. The event flag chooses both the
    /// master data lookup and the sprite prefix, e.g. id 4 as an event badge becomes
    /// "icon_event_badge_4".
    /// </summary>
    public Sprite GetBadgeIcon(int id, bool isEvent)
    {
        MstBadge mstBadge = MstData.GetMstBadge(id, isEvent);
        if (mstBadge == null)
        {
            return null;
        }

        string name = (isEvent? EventBadgeIconName: BadgeIconName) + id.ToString();
        
        if (mstBadge.atlas == 0)
        {
            return uiAtlas.GetSprite(name);
        }

        for (int i = 0, max = badgeAtlasList.Count; i < max; i++)
        {
            if (badgeAtlasList[i].name == BadgeAtlasName + mstBadge.atlas.ToString())
            {
                return badgeAtlasList[i].GetSprite(name);
            }
        }
        
        return null;
    }

    private List<SpriteAtlas> badgeAtlasList = new List<SpriteAtlas>();

    public Sprite GetUISprite(string name)
    {
        // Names missing from the built-in UI atlas fall back to the added UI atlas, if one was
        // supplied.
        Sprite ret = uiAtlas.GetSprite(name);

        if (ret == null && srvUiAtlas != null)
        {
            ret = srvUiAtlas.GetSprite(name);
        }
        
        return ret;
    }

    public Sprite GetCatIcon(int id)
    {
        MstCat mstCat = MstData.GetMstCat(id);

        if (mstCat == null)
        {
            return null;
        }

        if (mstCat.atlas == 0)
        {
            // Cat id 5 maps to sprite "chara_5_1" in whichever atlas is chosen.
            return catAtlas.GetSprite("chara_" + mstCat.id.ToString() + "_1");
        }

        for (int i = 0, max = catAtlasList.Count; i < max; i++)
        {
            if (catAtlasList[i].name == CatAtlasName + mstCat.atlas.ToString())
            {
                return catAtlasList[i].GetSprite("chara_" + mstCat.id.ToString() + "_1");
            }
        }
        
        return null;
    }

    private List<SpriteAtlas> catAtlasList = new List<SpriteAtlas>();

    public Sprite GetPuzzleSprite(string name)
    {
        return puzzleAtlas.GetSprite(name);
    }

    public Sprite GetCapsuleIcon(int rare)
    {
        // Rarity becomes the name suffix, e.g. 3 gives "gacha_image_5_3".
        return objectAtlas.GetSprite("gacha_image_5_" + rare.ToString());
    }

    /// <summary>
    /// Names are tested with Contains in a fixed order, so an atlas is filed under the first prefix
    /// it contains. Only the first UI atlas is kept and later ones are ignored, and atlases
    /// matching no prefix are not stored.
    /// </summary>
    public void AddSrvAtlas(SpriteAtlas atlas)
    {
        if (atlas == null)
        {
            return;
        }
        if (atlas.name.Contains(ShopIconAtlasName))
        {
            shopAtlasList.Add(atlas);
        }
        else if (atlas.name.Contains(CatAtlasName))
        {
            catAtlasList.Add(atlas);
        }
        else if (atlas.name.Contains(BadgeAtlasName))
        {
            badgeAtlasList.Add(atlas);
        }
        else if (atlas.name.Contains(UIAtlasName) && srvUiAtlas == null)
        {
            srvUiAtlas = atlas;
        }
    }
}
