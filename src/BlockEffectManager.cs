/*
 * Fills static effect pools ahead of use, spread across frames so no single frame pays for all the
 * copies. Start clears the static ReleaseEffect and TypeChangeEffect lists and picks their
 * prototypes, falling back to the first loaded object of each type when the BlockManager field is
 * empty. Update then makes OneFrameCreate copies of each of the seven effect kinds per frame until
 * CreateCount rounds are done, parenting every copy under this object.
 */
using UnityEngine;
public class BlockEffectManager:MonoBehaviour
{
    public BlockManager blockManager;

    /// <summary>
    /// Total rounds to create; with OneFrameCreate at 1 this takes 99 frames, after which Update
    /// returns at once.
    /// </summary>
    private const int CreateCount = 99;
    private const int OneFrameCreate = 1;
    /// <summary>
    /// One counter serves every kind, since each loop pass makes one copy of all seven.
    /// </summary>
    private int createNumCount = 0;

    void Start()
    {
        // The static lists outlive this component, so clearing first drops entries from an earlier
        // scene before refilling.
        ReleaseEffect.effectList.Clear();
        ReleaseEffect.original = blockManager.releaseEffect;
        if (ReleaseEffect.original == null)
            ReleaseEffect.original = FindObjectsOfTypeIncludingAssets(typeof(ReleaseEffect))[0] as ReleaseEffect;

        TypeChangeEffect.effectList.Clear();
        TypeChangeEffect.original = blockManager.typeChangeEffect;
        if (TypeChangeEffect.original == null)
            TypeChangeEffect.original = FindObjectsOfTypeIncludingAssets(typeof(TypeChangeEffect))[0] as TypeChangeEffect;
    }

    void Update()
    {
        if (createNumCount >= CreateCount)
            return;

        int addCreateNum = OneFrameCreate;
        // Clamps the last batch so the total stops exactly at CreateCount; with 98 made and a
        // batch of 5, only 1 more would be made.
        if (addCreateNum > CreateCount - createNumCount)
            addCreateNum = CreateCount - createNumCount;

        createNumCount += addCreateNum;

        for (int i = 0; i < addCreateNum; i++)
        {
            ReleaseEffect.effectList.Add(Instantiate(ReleaseEffect.original));
            ReleaseEffect.effectList[ReleaseEffect.effectList.Count - 1].transform.parent = this.transform;

            // These four kinds are cloned from the BlockManager's own instances, and each copy
            // goes into the list reached through that same field.
            blockManager.lineXReleaseEffect.effectList.Add(Instantiate(blockManager.lineXReleaseEffect));
            blockManager.lineXReleaseEffect.effectList[blockManager.lineXReleaseEffect.effectList.Count - 1].transform.parent = this.transform;

            blockManager.lineYReleaseEffect.effectList.Add(Instantiate(blockManager.lineYReleaseEffect));
            blockManager.lineYReleaseEffect.effectList[blockManager.lineYReleaseEffect.effectList.Count - 1].transform.parent = this.transform;

            blockManager.nineReleaseEffect.effectList.Add(Instantiate(blockManager.nineReleaseEffect));
            blockManager.nineReleaseEffect.effectList[blockManager.nineReleaseEffect.effectList.Count - 1].transform.parent = this.transform;

            blockManager.rainbowBlockEffect.effectList.Add(Instantiate(blockManager.rainbowBlockEffect));
            blockManager.rainbowBlockEffect.effectList[blockManager.rainbowBlockEffect.effectList.Count - 1].transform.parent = this.transform;

            blockManager.timeBombBlockEffect.effectList.Add(Instantiate(blockManager.timeBombBlockEffect));
            blockManager.timeBombBlockEffect.effectList[blockManager.timeBombBlockEffect.effectList.Count - 1].transform.parent = this.transform;

            TypeChangeEffect.effectList.Add(Instantiate(TypeChangeEffect.original));
            TypeChangeEffect.effectList[TypeChangeEffect.effectList.Count - 1].transform.parent = this.transform;
        }
    }
}
