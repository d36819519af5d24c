/*
 * Turns a press-and-hold on a UI element into a single activation. Pointer-down arms a timer and
 * shows a shared label, and Update accumulates frame time while the pointer is held. Once the hold
 * passes the threshold, the label hides and subscribers of OnActivateEvent receive this
 * GameObject. Releasing early resets the timer, so no partial progress carries over to the next
 * press.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Keep pressing the button to activate it
/// </summary>
public class HoldToActivateButton : MonoBehaviour
{

    public float        m_secondsUntilActivate = 1.5f;
    private bool        m_Pressed;
    private float       m_Timer;
    private GameObject  m_HoldToActivateLabel;
    public delegate void ActivateAfterHoldEvent(GameObject source);
    public event ActivateAfterHoldEvent OnActivateEvent;

    private void Awake()
    {
        // The label is looked up by name in Awake so that it is resolved before Start hides it.
        m_HoldToActivateLabel = GameObject.Find("HoldToActivateLabel");
    }

    // Use this for initialization
    void Start()
    {
        hideLabel();

        EventTrigger trigger = GetComponent<EventTrigger>();
        // Without an EventTrigger no pointer listeners are registered, so the button can never
        // activate.
        if (null == trigger)
        {
            Debug.LogError("Missing event trigger component!!!", this);
            return;
        }

        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerDown;
        entry.callback.AddListener((data) => { OnPointerDownDelegate((PointerEventData)data); });
        trigger.triggers.Add(entry);

        entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerUp;
        entry.callback.AddListener((data) => { OnPointerUpDelegate((PointerEventData)data); });
        trigger.triggers.Add(entry);
    }

    // Update is called once per frame
    void Update()
    {
        if (m_Pressed)
        {
            m_Timer += Time.deltaTime;
            // The comparison is strict: with the default of 1.5 and frames of about 0.0167s,
            // activation fires on roughly the 90th held frame.
            if (m_Timer > m_secondsUntilActivate)
            {
                // Clearing m_Pressed here means that keeping the pointer down does not fire again;
                // a new press is needed.
                m_Pressed = false;
                m_Timer = 0;
                OnActivate();
            }
        }
    }

    private void OnActivate()
    {
        hideLabel();
        if(OnActivateEvent!=null){
            OnActivateEvent(this.gameObject);
        }
    }

    public void OnPointerDownDelegate(PointerEventData data)
    {
        m_Pressed = true;
        AudioManager.PlayOneShot(GameSound.Pick);
        showLabel();
    }

    public void OnPointerUpDelegate(PointerEventData data)
    {
        m_Timer = 0;
        m_Pressed = false;
        hideLabel();
    }

    private void hideLabel()
    {
        if(m_HoldToActivateLabel!=null){
            m_HoldToActivateLabel.SetActive(false);
        }
    }

    private void showLabel()
    {
        m_HoldToActivateLabel.SetActive(true);
    }
}
