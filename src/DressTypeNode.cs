/*
 * A dress button that shows the dress icon on all of its images, shows a lock when the player owns
 * none of that dress, and passes the dress to clickAction when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class DressTypeNode : MonoBehaviour
{
    [SerializeField] Image[] dressImages;
    [SerializeField] GameObject lockObject;

    MstDress mstDress = null;
    public System.Action<MstDress> clickAction;

    public void Initialize(MstDress mstDress)
    {
        this.mstDress = mstDress;
        var sprite = SpriteAtlasHolder.Instance.GetDressIcon( mstDress );

        Utility.SetSprite(dressImages, sprite);

        int possesion = SaveData.Instance.GetDressPossesionNum( mstDress.id );

        lockObject.SetActive( possesion == 0 );
    }

    public void Click()
    {
        if (clickAction != null)
        {
            clickAction(mstDress);
        }
    }
}
