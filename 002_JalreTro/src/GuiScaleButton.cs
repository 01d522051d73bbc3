/*
 * Extends Button with press feedback. Pressing plays the PickSounds.Plastic sound and shrinks the
 * first child to 0.8 scale, and releasing tweens it back to 1. The handlers are added to the
 * required EventTrigger at Start, in play mode only. The TriggerEvents are kept in m_Triggers so
 * OnDestroy can remove their listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;


[RequireComponent(typeof(EventTrigger))]
public class GuiScaleButton : UnityEngine.UI.Button
{
    protected List<EventTrigger.TriggerEvent> m_Triggers = new List<EventTrigger.TriggerEvent>();

    protected override void Start()
    {
        base.Start();

        if (Application.isPlaying)
        {
            EventTrigger et = GetComponent<EventTrigger>();

            AddEventTrigger(et,
                delegate ()
                {
                    SoundManager.Instance.CreateAudio(PickSounds.Plastic, 0, false, transform);

                    ScaleUp(et.gameObject, 0.8f);
                },
                EventTriggerType.PointerDown);

            AddEventTrigger(et,
                delegate ()
                {
                    ScaleUp(et.gameObject, 1);
                },
                EventTriggerType.PointerUp);
        }
    }

    protected void ScaleUp(GameObject g, float target)
    {
        // Scales the first entry of GetChildTransforms on this button, so the button needs at
        // least one child.
        TweenAdaptive.Begin(gameObject.GetChildTransforms()[0]).LocalScale(target * Vector3.one, 0.1f, true).Go();
    }

    protected void AddEventTrigger(EventTrigger et, UnityEngine.Events.UnityAction action,
        EventTriggerType triggerType)
    {
        EventTrigger.TriggerEvent triggerEvent = new EventTrigger.TriggerEvent();

        // The wrapper drops the event data, so a parameterless action can serve any trigger type.
        triggerEvent.AddListener((eventData) => { action(); });

        m_Triggers.Add(triggerEvent);

        EventTrigger.Entry entry = new EventTrigger.Entry { callback = triggerEvent, eventID = triggerType };
        et.triggers.Add(entry);
    }

    protected override void OnDestroy()
    {
        foreach (var t in m_Triggers)
            t.RemoveAllListeners();

        m_Triggers.Clear();
    }
}
