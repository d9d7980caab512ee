/*
 * Queues notification data that arrives as events on a shared event object and shows one item at a
 * time through a GameNotificationView. The item at the head of the queue is the one on screen. The
 * view dispatches SHOW_OVER when it finishes, and ShowOver then dequeues that item and shows the
 * next one. Showing starts paused and only begins once the panel has loaded asynchronously and
 * GetGo calls Resume. Other code can stop and restart the flow with the PAUSE_SHOW and RESUME_SHOW
 * events.
 */
using System.Collections.Generic;
using UnityEngine;
using superFunction;
using gameObjectFactory;
using superTween;

public class GameNotification : MonoBehaviour
{

    public const string EVENT_NAME = "eventName";
    public struct GameNotificationData
    {
        public string icon;
        public string text;
        public string target;

        public GameNotificationData(string _icon, string _text, string _target)
        {
            icon = _icon;
            text = _text;
            target = _target;
        }
    }

    private RectTransform container;
    private GameNotificationView view;
    /// <summary>
    /// The head stays in the queue while it is displayed and is removed only in ShowOver, so Count
    /// &gt; 0 also covers the item currently on screen.
    /// </summary>
    private Queue<GameNotificationData> dataList = new Queue<GameNotificationData>();
    /// <summary>
    /// Starts true so nothing is shown before the view exists; GetGo clears it through Resume.
    /// </summary>
    private bool isPause = true;
    private bool isShowing = false;

    private static GameObject m_eventGo;
    /// <summary>
    /// Created lazily on first access and shared by every sender and listener; the view dispatches
    /// SHOW_OVER on this same object.
    /// </summary>
    public static GameObject eventGo {
        get {
            if (m_eventGo == null) {
                m_eventGo = new GameObject("GameNotificationEventGo");
            }
            return m_eventGo;
        }
    }

    public const string PAUSE_SHOW = "pauseShow";
    public const string RESUME_SHOW = "resumeShow";
    public const string SHOW_OVER = "showOver";

    void Awake()
    {
        CreateContainer();
        SuperFunction.Instance.AddEventListener<GameNotificationData>(eventGo, EVENT_NAME, ReceiveEvent);
        SuperFunction.Instance.AddEventListener(eventGo, SHOW_OVER, ShowOver);
        SuperFunction.Instance.AddEventListener(eventGo, PAUSE_SHOW, Pause);
        SuperFunction.Instance.AddEventListener(eventGo, RESUME_SHOW, Resume);
    }

    private void ReceiveEvent(int _index, GameNotificationData _data)
    {
        dataList.Enqueue(_data);
        // A count of 1 means the queue was empty, so nothing is on screen; when the count is
        // higher, the item waits until ShowOver reaches it.
        if (isPause == false && dataList.Count == 1) {
            isShowing = true;
            view.Show(_data);
        }
    }

    private void ShowOver(int _index)
    {
        // Drops the item that just finished, which is the head that was shown.
        dataList.Dequeue();
        isShowing = dataList.Count > 0;
        if (dataList.Count > 0) {
            view.Show(dataList.Peek());
        }
    }

    private void CreateContainer()
    {
        GameObject container_go = GameObject.Find("GameNotificationContainer");
        container = container_go.transform as RectTransform;
        // The panel arrives through the GetGo callback rather than being returned here.
        GameObjectFactory.Instance.GetGameObject("GameNotificationPanel".ToLower(), GetGo);
    }

    private void GetGo(GameObject _go)
    {
        _go.transform.SetParent(container, false);
        view = _go.AddComponent<GameNotificationView>();
        _go.SetActive(false);
        // Index 0 is a placeholder; this ends the initial pause and shows anything that was queued
        // while the panel was loading.
        Resume(0);
    }

    private void Pause(int _index)
    {
        isPause = true;
    }

    private void Resume(int _index)
    {
        isPause = false;
        if (dataList.Count > 0 && !isShowing) {
            isShowing = true;
            view.Show(dataList.Peek());
        }
    }

}
