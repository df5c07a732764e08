/*
 * Plays a press animation when a pointer goes down on the button, and a tap animation when it is
 * clicked or the pointer leaves. Each one swaps in the controller of one of two Animator assets
 * loaded from Resources. tapEnable pairs them: a down sets it and a tap clears it, so each tap
 * follows exactly one down and repeated downs or exits are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class ButtonTapAnimation : MonoBehaviour, IPointerDownHandler, IPointerExitHandler, IPointerClickHandler
{
    public void OnDragOut()
    {
        TapAnimation();
    }

    [SerializeField]
    private bool set = false;
    [SerializeField]
    private Animator anim;
    [SerializeField]
    private Animator downAnim;
    [SerializeField]
    private Animator tapAnim;

    private bool tapEnable = false;

    /// <summary>
    /// Enabling leaves the Animator with no controller, so nothing plays until the next press.
    /// </summary>
    private void OnEnable()
    {
        if (anim != null)
        {
            anim.runtimeAnimatorController = null;
        }
    }

    /// <summary>
    /// Runs in the editor when values change: forces scale 1, makes sure an Animator exists on this
    /// object, and fills both animator references from Resources, so none of them needs wiring by
    /// hand.
    /// </summary>
    private void OnValidate()
    {
        if (set)
        {
            set = false;
        }

        this.gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);


        anim = this.gameObject.GetComponent<Animator>();

        if (anim == null)
        {
            this.gameObject.AddComponent<Animator>();
            anim = this.gameObject.GetComponent<Animator>();
        }

        string tapPath = "Anime/ButtonTapAnimation";
        tapAnim = Resources.Load<Animator>(tapPath);

        string downPath = "Anime/ButtonDownAnimation";
        downAnim = Resources.Load<Animator>(downPath);
    }

    private void OnPress(bool isDown)
    {
        if (isDown)
        {
            DownAnimation();
        }
        else
        {
            TapAnimation();
        }
    }

    public void TapAnimation()
    {
        if (anim == null || tapAnim == null || downAnim == null || !tapEnable)
        {
            return;
        }

        // Clearing before assigning makes the animation start over even when the same controller
        // was already set.
        anim.runtimeAnimatorController = null;
        anim.runtimeAnimatorController = tapAnim.runtimeAnimatorController;
        tapEnable = false;
    }

    private void DownAnimation()
    {
        if (anim == null || tapAnim == null || downAnim == null || tapEnable)
        {
            return;
        }

        anim.runtimeAnimatorController = null;
        anim.runtimeAnimatorController = downAnim.runtimeAnimatorController;
        tapEnable = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        OnDragOut();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        OnPress(true);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OnPress(false);
    }
}
