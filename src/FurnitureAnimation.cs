/*
 * Holds the animator, sorting group and sprite renderers found among a furniture object's children
 * and exposes them through getters. Reset fills them from the child hierarchy, including inactive
 * children. PlayAnimation starts a named state only when an animator exists and the name is
 * non-empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

public class FurnitureAnimation : MonoBehaviour
{
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private SortingGroup sortingGroup;
    [SerializeField]
    private List<SpriteRenderer> spriteRendererList = new List<SpriteRenderer>();

    //子オブジェクトから参照を取得.
    private void Reset()
    {
        animator = GetComponentInChildren<Animator>(true);
        spriteRendererList.AddRange(GetComponentsInChildren<SpriteRenderer>(true));
        sortingGroup = GetComponentInChildren<SortingGroup>(true);
    }

    public List<SpriteRenderer> GetSpriteRendererList()
    {
        return spriteRendererList;
    }

    public Animator GetAnimator()
    {
        return animator;
    }

    public SortingGroup GetSortingGroup()
    {
        return sortingGroup;
    }

    public void PlayAnimation(string state)
    {
        if(animator != null && !string.IsNullOrEmpty(state))
        {
            animator.Play(state);
        }
    }
}
