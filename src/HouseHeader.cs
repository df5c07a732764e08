using JALNEDOR;
using JALNEDOR.Json;
using UnityEngine;

/// <summary>
/// The House screen's header. Its event entrance (the button that opens EventManager) shows only
/// while an event is held; the event is fetched when the House starts, or once the main tutorial
/// is over.
/// </summary>
public class HouseHeader : MonoBehaviour
{
    [SerializeField]
    private GameObject eventObject;

    private void Start()
    {
        eventObject.SetActive(false);
        if (!MainTutorial.IsTutorial)
        {
            InitializeEvent();
        }
    }

    /// <summary>
    /// Fetches the event and keeps it in EventManager.Json. Events for a newer app version are
    /// ignored, as the reward windows ignore them; a failed request leaves the entrance hidden.
    /// </summary>
    public void InitializeEvent()
    {
        new JsonController<EventJson>(Url.Event("GetEvent"), (json) =>
        {
            if (json.mstEvent == null || json.mstEvent.need_ver > Post.AppVerCode)
            {
                return;
            }
            EventManager.SetEventJson(json);
            eventObject.SetActive(JsonBase.CurrentDatetime < json.mstEvent.CloseDatetime);
        }, () => { }, "generate_id", MainManager.User.GenerateId, "os", 0);
    }
}
