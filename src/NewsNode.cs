/*
 * Builds one row of the news list from a news entry: the title in the right language, plus markers
 * for read, unread, deletable and attached present. Clicks on the row or its delete button are
 * passed to the owning NewsManager with this node.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewsNode : MonoBehaviour
{
    [SerializeField]
    NewsManager newsManager;
    [SerializeField]
    Text titleLabel;
    [SerializeField]
    GameObject readObject;
    [SerializeField]
    GameObject unreadObject;
    [SerializeField]
    GameObject presentObject;
    [SerializeField]
    GameObject deleteObject;

    public NewsManager.MstNewsDto newsDto { get; private set; }
    public bool isUnread { get; private set; }

    /// <summary>
    /// 初期化
    /// </summary>
    /// <param name="newsDto">お知らせ</param>
    /// <returns>true:地読みだった false:未読</returns>
    public bool Initialize(NewsManager.MstNewsDto newsDto)
    {
        this.newsDto = newsDto;

        // Type 1 follows the language setting; type 2 always uses the Japanese title. Any other
        // type leaves the label's previous text.
        if (newsDto.type == 1)
        {
            this.titleLabel.text = (SaveData.Instance.japanese) ? newsDto.title_jp : newsDto.title_en;
        }
        else if (newsDto.type == 2)
        {
            this.titleLabel.text = newsDto.title_jp;
        }
        this.presentObject.SetActive(newsDto.IsItem());
        this.readObject.SetActive(newsDto.read == 1);
        this.deleteObject.SetActive(newsDto.read == 1);
        // Entries with an item never show the unread marker, even when read is 0; the present
        // marker is shown for them instead.
        this.unreadObject.SetActive(newsDto.read == 0 && !newsDto.IsItem());

        // Reflects the marker, not the raw read flag, so an unread entry with an item counts as
        // not unread here.
        this.isUnread = this.unreadObject.activeSelf;

        // The return value is true only when read equals 1, regardless of type or item.
        return (newsDto.read == 1);
    }

    /// <summary>
    /// ノードのクリック
    /// </summary>
    public void ClickNode()
    {
        this.newsManager.ClickNode(this);
    }

    /// <summary>
    /// 消去ボタンのクリック
    /// </summary>
    public void ClickDelete()
    {
        this.newsManager.ClickDeleteNode(this);
    }
}
