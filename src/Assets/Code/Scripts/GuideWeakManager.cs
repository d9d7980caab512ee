/*
 * Supports a lighter guide on GuideWeakManager's shared host. A click script reports one pointer
 * click as "guideWeakClick" and then removes itself. An event binder's Start registers handlers
 * for talk and intro that forward their int data to the matching module's show event.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using superFunction;
using publicTools;
using superGraphicRaycast;

public class GuideWeakClickScript: MonoBehaviour, IPointerClickHandler
{
	public void OnPointerClick(PointerEventData eventData)
	{
        SuperFunction.Instance.DispatchEvent(GuideWeakManager.eventGo, "guideWeakClick");
        Destroy(this);
    }
}

public class GuideWeakEvent
{

	public const string TALK_EVENT = "talk";
	public const string INTRO_EVENT = "intro";

	public void Start()
    {
		SuperFunction.Instance.AddEventListener<int>(GuideWeakManager.eventGo, TALK_EVENT, Talk);
		SuperFunction.Instance.AddEventListener<int>(GuideWeakManager.eventGo, INTRO_EVENT, Intro);
    }

	void Talk(int _index, int _data) {
		APIGame.moduleManager.DispaterEventToModule("TalkModule", "TalkModule_show", _data);
	}

	void Intro(int _index, int _data) {
		APIGame.moduleManager.DispaterEventToModule("IntroModule", "IntroModule_show", _data);
	}
}
