/*
 * Turns a pedal press, from a pointer on the on-screen pedal or from an input axis, into a 0 to 1
 * amount sent each frame through OnPedalPress or an "OnPedalPress" message. Presses set isPressed
 * and the Animator's "Push" flag. In pointer mode the amount ramps up while held and back down
 * after release; in keyboard mode it is the absolute smoothed axis value. Sending continues until
 * the amount is back at 0, so the last value sent after a release is 0.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class PedalUnity : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{

    [Serializable]
    public class PedalUnityEvent : UnityEvent<float>
    {

    }

    public Animator animator;

    // keyboard
    public bool isKeyboard;
    public string axisPress = "Vertical";
    /// <summary>
    /// Selects which sign of the raw axis counts as a press.
    /// </summary>
    public bool isAxisPositive = true;
    // mobile
    private bool isPressed; // press by button on screen.
    /// <summary>
    /// Last amount sent; while above 0 it keeps Update sending after a release.
    /// </summary>
    private float iInputSimulationLast;
    private float timerInputSimulation;

    [SerializeField]
    public PedalUnityEvent OnPedalPress = new PedalUnityEvent();

    public void OnPointerDown(PointerEventData eventData)
    {
        // press button
        OnPress(true);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // not press button
        OnPress(false);
    }

    // Use this for initialization
    void Start()
    {
        if (animator == null)
        {
            animator = GetComponent<Animator>();
            if (animator == null)
            {
                Debug.LogWarning("Component 'Animator' is null.");
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isKeyboard)
        {
            // Press state changes only on transitions, so the Push flag is set once per change.
            if (!isPressed && isAxisPress())
            {
                OnPress(true);
            }
            else if (isPressed && !isAxisPress())
            {
                OnPress(false);
            }
        }

        if (isPressed || iInputSimulationLast > 0)
        {
            SendMessageOnPedalPress();
        }
    }

    private void OnPress(bool pIsPressed)
    {
        isPressed = pIsPressed;
        if (animator != null)
        {
            animator.SetBool("Push", isPressed);
        }
    }

    private void SendMessageOnPedalPress()
    {
        if (!isKeyboard)
        {
            DoInputSimulation(isPressed);
        }
        else
        {
            // Smoothed axis, unlike the raw value used for the press test, so the amount trails
            // off after release.
            iInputSimulationLast = Mathf.Abs(Input.GetAxis(axisPress));
        }
        if (OnPedalPress != null)
        {
            OnPedalPress.Invoke(iInputSimulationLast);
        }
        else
        {
            gameObject.SendMessage("OnPedalPress", iInputSimulationLast, SendMessageOptions.DontRequireReceiver);
        }
    }

    private bool isAxisPress()
    {
        bool isPress = false;
        float axis = Input.GetAxisRaw(axisPress);
        if ((isAxisPositive && axis > 0)
            || (!isAxisPositive && axis < 0))
        {
            isPress = true;
        }
        return isPress;
    }

    /// <summary>
    /// Doing iInputSimulation.
    /// </summary>
    /// <param name="press">If set to <c>true</c> press.</param>
    private void DoInputSimulation(bool press)
    {
        float nextSimulation = 0f;
        // when push down
        // the brake push slowly
        float simTime = 3f;
        if (press && timerInputSimulation == 0)
        {
            // Ramp rate is simTime per second, about 1/3 s up to 1 and 1/3 s back; with 0.02 s
            // frames the first value is 0.06 and 1 is reached after 17 frames.
            timerInputSimulation = Time.deltaTime * simTime;
            nextSimulation = Mathf.Clamp01(timerInputSimulation);
        }
        // brake slider fill to 1
        else if (press && timerInputSimulation > 0)
        {
            timerInputSimulation += Time.deltaTime * simTime;
            if (timerInputSimulation > 1)
            {
                timerInputSimulation = 1;
            }
            nextSimulation = Mathf.Clamp01(timerInputSimulation);
        }
        // when pull up
        // the brake slider goes to 0
        else if (!press && timerInputSimulation > 0)
        {
            timerInputSimulation -= Time.deltaTime * simTime;
            if (timerInputSimulation < 0)
            {
                timerInputSimulation = 0;
            }
            nextSimulation = Mathf.Clamp01(timerInputSimulation);
        }
        else
        {
            // Released with nothing left to ramp down, so the amount stays 0.
            timerInputSimulation = 0;
            nextSimulation = 0;
        }
        iInputSimulationLast = nextSimulation;
    }

}
