using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Steering wheel. Every frame it reports a steer value in -1..1: the Horizontal axis with the
/// keyboard, else where the wheel is pressed, left or right of its centre.
/// </summary>
public class JoystickUnity : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{

    [Serializable]
    public class JoystickUnityEvent : UnityEvent<float>
    {

    }

    public bool isKeyboardForSteeringWheel;
    // Screen distance from the centre that gives full lock.
    public float radius = 100;
    private float steer;

    [SerializeField]
    public JoystickUnityEvent OnSteeringWheelPress = new JoystickUnityEvent();

    public void OnPointerDown(PointerEventData eventData)
    {
        steer = Mathf.Clamp((eventData.position.x - transform.position.x) / radius, -1, 1);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // released wheel goes back to straight
        steer = 0;
    }

    // Update is called once per frame
    void Update()
    {
        float value = isKeyboardForSteeringWheel ? Input.GetAxis("Horizontal") : steer;
        if (OnSteeringWheelPress != null)
        {
            OnSteeringWheelPress.Invoke(value);
        }
        else
        {
            gameObject.SendMessage("OnSteeringWheel", value, SendMessageOptions.DontRequireReceiver);
        }
    }

}
