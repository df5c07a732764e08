/*
 * Forwards each house-menu button to the window held in the matching serialized field, opening it
 * with no other state change; OpenCouplingHelp opens the help window directly at a fixed category
 * through ClickNode.
 */
using UnityEngine;

public class HouseMenuWindow : MonoBehaviour
{
    [SerializeField] private CatVisualDictionaryWindow catVisualDictionaryWindow;
    [SerializeField] private ProfileWindow profileWindow;
    [SerializeField] private FriendWindow friendWindow;
    [SerializeField] private ToyPolishWindow toyPolishWindow;
    [SerializeField] private CouplingWindow couplingWindow;
    [SerializeField] private NewsManager newsManager;
    [SerializeField] private HelpWindow helpWindow;

    public void ClickCatWindow()
    {
        // Passes false, while ProfileWindow passes true after setting favoriteAction for choosing
        // a favorite cat.
        this.catVisualDictionaryWindow.OpenAllList(false);
    }

    public void ClickProfileWindow()
    {
        this.profileWindow.OpenUserProfile();
    }

    public void ClickFriendWindow()
    {
        this.friendWindow.OpenFriendList();
    }
    public void ClickToyPolishWindow()
    {
        this.toyPolishWindow.Open();
    }
    public void ClickCouplingWindow()
    {
        this.couplingWindow.Open();
    }
    public void ClickNewsManager()
    {
        this.newsManager.Open();
    }
    public void ClickHelpWindow()
    {
        this.helpWindow.Open();
    }

    public void OpenCouplingHelp()
    {
        this.helpWindow.ClickNode(5);
    }
}
