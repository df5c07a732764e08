using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;

public class TouchEventCamera : MonoBehaviour
{
    public enum Event
    {
        None,
        Wait,
        Down,       // タッチダウン
        Stationary, // タッチしたままで静止中
        Move,       // タッチしたポジションが移動
        Up,         // タッチアップ
        Out,        // 画面移動してタッチが続いたままオブジェクトを通り過ぎる
    }
    public const string MethodName = "TouchEvent";
    public const float StationaryAdjust = 0.05f;
    [SerializeField]
    bool managed;

    Camera targetCamera;
    Event _event;
    RaycastHit hit, oldHit;
    Vector3 oldScreenPosition = Vector3.zero;
    Event @event;
    Event _oldEvent;
    bool admit;
    Touch touch;
    
    void Start()
    {
        targetCamera = gameObject.GetComponent<Camera>();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateEvent(false);
    }

    public void UpdateEvent(bool manage)
    {
        if(managed != manage)
        {
            return;
        }

        @event = GetEvent();

        if (@event != Event.None && @event != Event.Wait)
        {
            //当たったオブジェクトからMethodName を呼ぶ
            if (hit.collider != null && hit.collider.gameObject)
            {
                hit.collider.gameObject.SendMessage(MethodName + @event, SendMessageOptions.DontRequireReceiver);
            }
            else if (oldHit.collider != null && oldHit.collider.gameObject)
            {
                oldHit.collider.gameObject.SendMessage(MethodName + @event, SendMessageOptions.DontRequireReceiver);
            }
        }
        oldHit = hit;
    }

    Event GetEvent()
    {
        Vector3 inputPosition = Vector3.zero;

        // マウスの左ボタンがクリックされたとき
        #if (UNITY_EDITOR || UNITY_STANDALONE || UNITY_WEBPLAYER) && !UNITY_IPHONE && !UNITY_ANDROID
        if (Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.GetMouseButtonUp(0))
        {
            inputPosition = Input.mousePosition;
        }
        else
        {
            return Event.Wait;
        }
        #else
        if (Input.touches != null && Input.touches.Length > 0 && Input.touchCount > 0)
        {
            bool flag = false;
            for(int i = 0, max = Input.touches.Length; i < max; i++)
            {             
                if (Input.touches[i].phase == TouchPhase.Ended && i < max - 1)
                {
                    continue;
                }

                touch = Input.touches[i];
                flag = true;
                inputPosition = touch.position;

                break;
            }

            if(!flag)
            {
                return Event.Wait;
            }
        }
        #endif

        if (targetCamera == null || IsUGUIHit(inputPosition))
        {
            return Event.Wait;
        }

        _event = JudgeOut();
        if (_event != Event.None)
        {
            return _event;
        }

        _event = JudgeDown();
        if (_event != Event.None)
        {
            return _event;
        }

        _event = JudgeUp();
        if (_event != Event.None)
        {
            return _event;
        }

        _event = JudgeStationary();
        if (_event != Event.None)
        {
            return _event;
        }

        _event = JudgeMove();
        if (_event != Event.None)
        {
            return _event;
        }

        return Event.Wait;
    }

    Event JudgeDown()
    {
        #if (UNITY_EDITOR || UNITY_STANDALONE || UNITY_WEBPLAYER) && !UNITY_IPHONE && !UNITY_ANDROID
        admit = Input.GetMouseButtonDown(0) && Physics.Raycast(targetCamera.ScreenPointToRay(Input.mousePosition), out hit);
        #else
        admit = Input.touchCount > 0 && touch.phase == TouchPhase.Began && Physics.Raycast(targetCamera.ScreenPointToRay(touch.position), out hit);
        #endif
        if (admit)
        {
            #if (UNITY_EDITOR || UNITY_STANDALONE || UNITY_WEBPLAYER) && !UNITY_IPHONE && !UNITY_ANDROID
            oldScreenPosition = Input.mousePosition;
            #else
            oldScreenPosition = touch.position;
            #endif
        }
            
        if(admit)
        {
            return Event.Down;
        }
        return Event.None;
    }

    Event JudgeUp()
    {
        #if (UNITY_EDITOR || UNITY_STANDALONE || UNITY_WEBPLAYER) && !UNITY_IPHONE && !UNITY_ANDROID
        admit = Input.GetMouseButtonUp(0) && Physics.Raycast(targetCamera.ScreenPointToRay(Input.mousePosition), out hit);
        #else
        admit = Input.touchCount > 0 && touch.phase == TouchPhase.Ended && Physics.Raycast(targetCamera.ScreenPointToRay(touch.position), out hit);
        #endif

        if(admit)
        {
            return Event.Up;
        }
        return Event.None;
    }

    Event JudgeStationary()
    {
        float move = 0;

        #if (UNITY_EDITOR || UNITY_STANDALONE || UNITY_WEBPLAYER) && !UNITY_IPHONE && !UNITY_ANDROID
        admit = Input.GetMouseButton(0) && Physics.Raycast(targetCamera.ScreenPointToRay(Input.mousePosition), out hit);
        #else
        admit = Input.touchCount > 0 && (touch.phase == TouchPhase.Stationary || touch.phase == TouchPhase.Moved) && Physics.Raycast(targetCamera.ScreenPointToRay(touch.position), out hit);
        #endif

        if (admit)
        {
            move = Vector2.Distance(Input.mousePosition, oldScreenPosition);
        }

        if (admit)
        {
            if(Mathf.Abs(move) / Screen.height <= StationaryAdjust)
            {
                return Event.Stationary;
            }
            else
            {
                return Event.Move;
            }
        }
        return Event.None;
    }

    Event JudgeMove()
    {
        #if (UNITY_EDITOR || UNITY_STANDALONE || UNITY_WEBPLAYER) && !UNITY_IPHONE && !UNITY_ANDROID
        admit = Input.GetMouseButton(0) && Physics.Raycast(targetCamera.ScreenPointToRay(Input.mousePosition), out hit);
        #else
        admit = Input.touchCount > 0 && touch.phase == TouchPhase.Moved && Physics.Raycast(targetCamera.ScreenPointToRay(touch.position), out hit);
        #endif

        if (admit)
        {
            return Event.Move;
        }
        return Event.None;
    }

    Event JudgeOut()
    {
        admit = oldHit.collider != null && !Physics.Raycast(targetCamera.ScreenPointToRay(Input.mousePosition), out hit);
        if (admit)
        {
            return Event.Out;
        }
        return Event.None;
    }

    bool IsUGUIHit(Vector3 _scrPos)
    {
        PointerEventData pointer = new PointerEventData(EventSystem.current);
        pointer.position = _scrPos;

        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointer, results);
        return results.Count > 0;
    }
}
