/*
 * Connects cats and furniture through shared triggers. An instance with a cat reference looks for
 * a CollisionCheck carrying furniture on whatever trigger it enters or leaves, and adds that
 * furniture to the cat's list or removes it. Instances without a cat ignore trigger events.
 */
using UnityEngine;

// 猫と置物のCollider判定
public class CollisionCheck : MonoBehaviour
{
    [SerializeField]
    private CatManager cat;
    [SerializeField]
    private FurnitureManager furniture;

    /// <summary>
    /// ドラッグしている猫が家具に入っているかどうかの判定
    /// </summary>
    /// <param name="col"></param>
    void OnTriggerEnter2D(Collider2D col)
    {
        if(cat == null)
        {
            return;
        }

        // The furniture comes from the other object's own CollisionCheck, so a collider without
        // one is ignored.
        var tmpCol = col.GetComponent<CollisionCheck>();
        if (tmpCol != null && tmpCol.furniture != null)
        {
            cat.AddFurnitureList(tmpCol.furniture);
        }
    }

    /// <summary>
    /// ドラッグしている猫が家具からはみ出しているかどうかの判定
    /// </summary>
    /// <param name="col"></param>
    void OnTriggerExit2D(Collider2D col)
    {
        if (cat == null)
        {
            return;
        }

        var tmpCol = col.GetComponent<CollisionCheck>();
        if (tmpCol != null && tmpCol.furniture != null)
        {
            cat.RemoveFurnitureList(tmpCol.furniture);
        }
    }
}
