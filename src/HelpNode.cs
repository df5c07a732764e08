using UnityEngine;
using UnityEngine.UI;

public class HelpNode : MonoBehaviour
{
    /// <summary>
    /// The help category of the puzzle rules, opened from the stage's pause menu.
    /// </summary>
    public const int PuzzleTop = 1;

    [SerializeField] private HelpWindow helpWindow;

    [SerializeField] private Text nameTet;

    private int category;

    public void Initialize(int category)
    {
        this.category = category;

        // The help title key is "h" followed by the category number.
        this.nameTet.text = Localization.GetText("h" + category.ToString());
    }

    public void Click()
    {
        this.helpWindow.ClickNode(this.category);
    }
}
