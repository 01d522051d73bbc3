/*
 * Base for GUI panels that gives buttons press feedback. SetUpButton attaches EventTrigger
 * entries: pointer down plays a plastic click and tweens the button to 1.2 scale, and pointer up
 * tweens it back to 1. Every trigger created is kept in m_Triggers so OnDestroy can remove their
 * listeners. Offset makes a parent rect and its child fill their containers.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GUIComponent : AdvancedMonoBehaviour
{
    protected List<EventTrigger.TriggerEvent> m_Triggers = new List<EventTrigger.TriggerEvent>();

    protected void SetUpButton(LevelSelectPollygonButton b)
    {
        SetUpButton(b.transform);
    }
    protected void SetUpButton(Button b)
    {
        SetUpButton(b.transform);
    }
    /// <summary>
    /// Reuses an existing EventTrigger. Calling this twice on one object adds a second pair of
    /// entries, so the sound and tween fire twice. Both handlers get a Button from the object and
    /// act only while it is interactable, so the transform needs a Button, including when passed
    /// through the LevelSelectPollygonButton overload.
    /// </summary>
    protected void SetUpButton(Transform t)
    {
        EventTrigger et = t.GetComponent<EventTrigger>();
        if (et == null)
        {
            et = t.gameObject.AddComponent<EventTrigger>();
        }
        AddEventTrigger(et, delegate
        {
            if (et.GetComponent<Button>().interactable)
            {
                SoundManager.Instance.CreateAudio(PickSounds.Plastic, 0);
                ScaleUp(et.gameObject, 1.2F);
                }
        }, EventTriggerType.PointerDown);
        AddEventTrigger(et, delegate
        {
            if (et.GetComponent<Button>().interactable)
            {
                ScaleUp(et.gameObject, 1);
            }
        }, EventTriggerType.PointerUp);
    }
    /// <summary>
    /// The tween starts from the current scale, so releasing mid-press shrinks back smoothly from
    /// wherever the grow tween reached. Reset before Play restarts the tween from its beginning.
    /// </summary>
    protected void ScaleUp(GameObject g, float target)
    {
        TweenLocalScale ts = g.GetComponent<TweenLocalScale>();
        if (ts == null)
        {
            ts = g.AddComponent<TweenLocalScale>();
        }
        ts.duration = 0.3F;
        ts.m_From = g.transform.localScale;
        ts.m_To = Vector3.one * target;
        ts.Reset();
        ts.Play(true);
    }
    /// <summary>
    /// Wraps the argument-less action in a listener that ignores the event data.
    /// </summary>
    protected void AddEventTrigger(EventTrigger et, UnityEngine.Events.UnityAction action, EventTriggerType triggerType)
    {
        EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
        trigger.AddListener((eventData) => action.Invoke());
        m_Triggers.Add(trigger);
        EventTrigger.Entry entry = new EventTrigger.Entry { callback = trigger, eventID = triggerType };
        et.triggers.Add(entry);
    }
    /// <summary>
    /// Anchors of (0,0) to (1,1) with zero offsets make each rect exactly fill its parent.
    /// </summary>
    protected void Offset(Transform parent, Transform obj)
    {
        RectTransform rtParent = parent.GetComponent<RectTransform>();
        rtParent.anchorMax = new Vector2(1, 1);
        rtParent.anchorMin = new Vector2(0, 0);
        rtParent.offsetMax = new Vector2(0, 0);
        rtParent.offsetMin = new Vector2(0, 0);

        RectTransform rt = obj.GetComponent<RectTransform>();
        rt.anchorMax = new Vector2(1, 1);
        rt.anchorMin = new Vector2(0, 0);
        rt.offsetMax = new Vector2(0, 0);
        rt.offsetMin = new Vector2(0, 0);
    }
    protected virtual void OnDestroy()
    {
        foreach (EventTrigger.TriggerEvent t in m_Triggers)
        {
            t.RemoveAllListeners();
        }
        m_Triggers.Clear();
    }
}
