using UnityEngine;
using UnityEngine.UI;

public class RouletteTarget : MonoBehaviour
{
    public GameObject itemObject;
    public Image itemSprite;
    public Text itemNum;
    public Image frameSprite;
    public Canvas canvas;
    Vector3 rot;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Resets the item's world rotation every frame, keeping the icon upright while its parent
        // turns.
        itemObject.gameObject.transform.eulerAngles = Vector3.zero;
    }
}
