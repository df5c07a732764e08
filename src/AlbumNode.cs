using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One picture of the studio album: shows the saved PNG; tapping it opens the detail (share), its
/// delete button asks to delete the file.
/// </summary>
public class AlbumNode : MonoBehaviour
{
    [SerializeField]
    private StudioScreenShotManager studioScreenShotManager;
    [SerializeField]
    private RawImage image;

    private Texture2D texture;
    private string path;

    /// <summary>
    /// Loads the picture at path; the texture of the page shown before is destroyed.
    /// </summary>
    public void Initialize(string path)
    {
        this.path = path;
        if (texture != null)
        {
            Destroy(texture);
        }
        texture = new Texture2D(2, 2);
        texture.LoadImage(File.ReadAllBytes(path));
        image.texture = texture;
    }

    public void Click()
    {
        studioScreenShotManager.ClickAlbumNode(texture, path);
    }

    public void ClickDelete()
    {
        studioScreenShotManager.ClickAlbumDelete(texture, path);
    }
}
