/*
 * Holds master rows for cat levels and cat types. Each row is built either from explicit values or
 * from a server row, whose id becomes the key and whose split fields are read by position in the
 * private DataIdx order. GetName resolves a display name through server localization first and
 * falls back to the local table.
 */
using UnityEngine;
using UnityEngine.UI;

public class MstCatLevel
{
    private enum DataIdx
    {
        Exp,
        Charm,
    }

    public int level;
    public int exp;
    public int charm;

    public MstCatLevel(int level, int exp, int charm)
    {
        this.level = level;
        this.exp = exp;
        this.charm = charm;
    }
    public MstCatLevel(MstSrv mstSrv)
    {
        this.level = mstSrv.id;

        string[] data = mstSrv.GetSplitData();

        // Fields past the enum are ignored, and missing trailing fields keep their default of 0. A
        // non-numeric field makes int.Parse throw.
        for (int i = 0, count = data.Length; i < count; ++i)
        {
            switch (i)
            {
                case (int)DataIdx.Exp: exp = int.Parse(data[i]); break;
                case (int)DataIdx.Charm: charm = int.Parse(data[i]); break;
            }
        }
    }
}

public class MstCat
{
    private enum DataIdx
    {
        Name,
        Disable,
        Element1,
        Element2,
        Mutation,
        Atlas,
    }

    public int id;
    public string name;
    public int disable;
    public int element1;
    public int element2;
    public int mutation;
    public int atlas;

    public MstCat(int id, string name, int disable, int element1, int element2, int mutation)
    {
        this.id = id;
        this.name = name;
        this.disable = disable;
        this.element1 = element1;
        this.element2 = element2;
        this.mutation = mutation;
        // This constructor takes no atlas argument, so atlas is always 0 here.
        this.atlas = 0;
    }

    public MstCat(MstSrv mstSrv)
    {
        this.id = mstSrv.id;

        string[] data = mstSrv.GetSplitData();

        for (int i = 0, count = data.Length; i < count; ++i)
        {
            switch (i)
            {
                case (int)DataIdx.Name: name = data[i]; break;
                case (int)DataIdx.Disable: disable = int.Parse(data[i]); break;
                case (int)DataIdx.Element1: element1 = int.Parse(data[i]); break;
                case (int)DataIdx.Element2: element2 = int.Parse(data[i]); break;
                case (int)DataIdx.Mutation: mutation = int.Parse(data[i]); break;
                case (int)DataIdx.Atlas: atlas = int.Parse(data[i]); break;
            }
        }
    }

    public string GetName()
    {
        // A server lookup that returns the key unchanged is treated as untranslated, so the local
        // table is tried next.
        string text = LocalizationSrv.GetText(name);
        if (text == name)
        {
            text = Localization.GetText(name);
        }
        return text;
    }
}
