/*
 * Drives a manual gear shifter with positions R (-1), N (0) and gears 1 to 5, taken from two keys
 * or from pointer presses on the shifter. Key presses go through SetGear, which accepts only moves
 * along the shift gate. Pointer presses go through CalcNextGear, which picks the nearest
 * neighbouring gear marker. Both only store a pending gear in gearNext. Update commits it into
 * gearNumber once more than delay seconds have passed since the last commit, sets the Animator's
 * "GearNumber" integer and reports the gear through OnGearboxPress or, if that is null, an
 * "OnGearbox" message.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ManualGearboxUnity : MonoBehaviour, IPointerDownHandler
{

    /// <summary>
    /// Serializable so the event can be wired in the Inspector; it receives the committed gear
    /// number.
    /// </summary>
    [Serializable]
    public class GearboxUnityEvent : UnityEvent<int>
    {

    }

    // position 0 - N
    // position +1 - gear 1
    // position -1 - gear R
    public Transform gearR;
    /// <summary>
    /// CalcNextGear compares the pointer position with these markers' positions; all seven must be
    /// assigned, or Start leaves the shifter inactive.
    /// </summary>
    public Transform gearN;
    public Transform gear1;
    public Transform gear2;
    public Transform gear3;
    public Transform gear4;
    public Transform gear5;

    [SerializeField]
    public GearboxUnityEvent OnGearboxPress = new GearboxUnityEvent();

    /// <summary>
    /// Committed gear: -1 for R, 0 for N, 1 to 5 forward; starts in N.
    /// </summary>
    private int gearNumber;
    private Animator animator;
    /// <summary>
    /// Set by Start only when every gear transform is assigned; it gates pointer input, keys and
    /// the commit step.
    /// </summary>
    private bool isChecked = false;
    private float delay = 0.5f;
    /// <summary>
    /// Pending gear; it differs from gearNumber while a shift is waiting to be committed.
    /// </summary>
    private int gearNext = 0;
    /// <summary>
    /// Seconds since the last commit; it keeps growing while nothing is pending, so the first shift
    /// after a pause commits on the next frame.
    /// </summary>
    private float timer = 0;

    public bool isKeyboard = true;
    public KeyCode keyCodeGearUp = KeyCode.R;
    public KeyCode keyCodeGearDown = KeyCode.F;

    public void OnPointerDown(PointerEventData eventData)
    {
        if (isChecked)
        {
            CalcNextGear(eventData.position);
        }
    }

    // Use this for initialization
    void Start()
    {
        animator = GetComponent<Animator>();
        if (gearR != null
            && gearN != null
            && gear1 != null
            && gear2 != null
            && gear3 != null
            && gear4 != null
            && gear5 != null)
        {
            isChecked = true;
        }
        else
        {
            Debug.LogWarning("Some 'gear' variables did not assign.");
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isChecked)
        {
            if (isKeyboard)
            {
                // Keys step one position and SetGear filters them: up in 5 (to 6) or down in R (to
                // -2) is rejected, while down in N selects R.
                if (Input.GetKeyDown(keyCodeGearUp))
                {
                    SetGear(gearNumber + 1);
                }
                else if (Input.GetKeyDown(keyCodeGearDown))
                {
                    SetGear(gearNumber - 1);
                }
            }

            timer += Time.deltaTime;
            // Example: a shift commits and zeroes timer; a key press 0.2 s later stays pending for
            // about 0.3 s more, until timer passes 0.5.
            if (timer > delay)
            {
                if (gearNext > gearNumber)
                {
                    gearNumber = gearNext;
                    animator.SetInteger("GearNumber", gearNumber);
                    timer = 0;
                    SendMessageOnGearbox();
                }
                else if (gearNext < gearNumber)
                {
                    gearNumber = gearNext;
                    animator.SetInteger("GearNumber", gearNumber);
                    timer = 0;
                    SendMessageOnGearbox();
                }
            }
        }
    }

    /// <summary>
    /// Determines the next gear.
    /// Checks the positions of the next gears from the current gear.
    /// </summary>
    /// <param name="pos">Position.</param>
    private void CalcNextGear(Vector3 pos)
    {
        // Stays 0 for R, where any press returns to neutral, and for a gearNumber outside -1..5.
        int nGear = 0;

        // gear R
        if (gearNumber == -1)
        {
            nGear = 0;
        }

        // gear N
        if (gearNumber == 0)
        {
            float distGear1 = Vector3.Distance(gear1.position, pos);
            float distGear2 = Vector3.Distance(gear2.position, pos);
            float distGearR = Vector3.Distance(gearR.position, pos);

            // Strict comparisons send a tie between the nearest markers to R.
            if (distGear1 < distGear2 && distGear1 < distGearR)
            {
                nGear = 1;
            }
            else if (distGear2 < distGear1 && distGear2 < distGearR)
            {
                nGear = 2;
            }
            else
            {
                nGear = -1;
            }
        }

        // gear 1
        if (gearNumber == 1)
        {
            float distGearN = Vector3.Distance(gearN.position, pos);
            float distGear2 = Vector3.Distance(gear2.position, pos);

            if (distGearN < distGear2)
            {
                nGear = 0;
            }
            else
            {
                nGear = 2;
            }
        }

        // gear 2
        if (gearNumber == 2)
        {
            float distGearN = Vector3.Distance(gearN.position, pos);
            float distGear1 = Vector3.Distance(gear1.position, pos);
            float distGear3 = Vector3.Distance(gear3.position, pos);

            // Example: in gear 2 with the pointer nearest gear3, neither test holds and gear 3 is
            // chosen; ties also fall to 3.
            if (distGear1 < distGearN && distGear1 < distGear3)
            {
                nGear = 1;
            }
            else if (distGearN < distGear3 && distGearN < distGear1)
            {
                nGear = 0;
            }
            else
            {
                nGear = 3;
            }
        }

        // gear 3
        if (gearNumber == 3)
        {
            float distGearN = Vector3.Distance(gearN.position, pos);
            float distGear2 = Vector3.Distance(gear2.position, pos);
            float distGear4 = Vector3.Distance(gear4.position, pos);

            if (distGear2 < distGearN && distGear2 < distGear4)
            {
                nGear = 2;
            }
            else if (distGearN < distGear4 && distGearN < distGear2)
            {
                nGear = 0;
            }
            else
            {
                nGear = 4;
            }
        }

        // gear 4
        if (gearNumber == 4)
        {
            float distGearN = Vector3.Distance(gearN.position, pos);
            float distGear3 = Vector3.Distance(gear3.position, pos);
            float distGear5 = Vector3.Distance(gear5.position, pos);

            if (distGear3 < distGearN && distGear3 < distGear5)
            {
                nGear = 3;
            }
            else if (distGearN < distGear5 && distGearN < distGear3)
            {
                nGear = 0;
            }
            else
            {
                nGear = 5;
            }
        }

        // gear 5
        if (gearNumber == 5)
        {
            float distGearN = Vector3.Distance(gearN.position, pos);
            float distGear4 = Vector3.Distance(gear4.position, pos);

            if (distGearN < distGear4)
            {
                nGear = 0;
            }
            else
            {
                nGear = 4;
            }
        }

        // Stored without going through SetGear; the neighbours tested above are the same moves
        // SetGear allows.
        gearNext = nGear;
    }

    private void SendMessageOnGearbox()
    {
        if (OnGearboxPress != null)
        {
            OnGearboxPress.Invoke(gearNumber);
        }
        else
        {
            // DontRequireReceiver keeps a missing OnGearbox method from raising an error.
            gameObject.SendMessage("OnGearbox", gearNumber, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Sets the gear.
    /// Checks the position in the current gear.
    /// </summary>
    /// <param name="index">Index.</param>
    public bool SetGear(int index)
    {
        // Shadows the field; the field is written only when the move is allowed.
        int gearNext = gearNumber;
        bool isSwitch = false;

        // gear R
        if (gearNumber == -1)
        {
            if (index == 0)
            {
                gearNext = 0;
                isSwitch = true;
            }
        }

        // gear N
        if (gearNumber == 0)
        {
            // From N the lever can reach 1, 2 or R; every forward gear can return to N and reach
            // its adjacent gears.
            if (index == 1 || index == 2 || index == -1)
            {
                gearNext = index;
                isSwitch = true;
            }
        }

        // gear 1
        if (gearNumber == 1)
        {
            if (index == 0 || index == 2)
            {
                gearNext = index;
                isSwitch = true;
            }
        }

        // gear 2
        if (gearNumber == 2)
        {
            if (index == 0 || index == 1 || index == 3)
            {
                gearNext = index;
                isSwitch = true;
            }
        }

        // gear 3
        if (gearNumber == 3)
        {
            if (index == 0 || index == 2 || index == 4)
            {
                gearNext = index;
                isSwitch = true;
            }
        }

        // gear 4
        if (gearNumber == 4)
        {
            if (index == 0 || index == 3 || index == 5)
            {
                gearNext = index;
                isSwitch = true;
            }
        }

        // gear 5
        if (gearNumber == 5)
        {
            if (index == 0 || index == 4)
            {
                gearNext = index;
                isSwitch = true;
            }
        }

        if (isSwitch)
        {
            this.gearNext = gearNext;
        }

        // True means the move was accepted as pending; gearNumber and GetGear change only after
        // Update commits it.
        return isSwitch;
    }

    /// <summary>
    /// Gets the current gear.
    /// </summary>
    /// <returns>The gear.</returns>
    public int GetGear()
    {
        // Returns the committed gear, which can lag a just-accepted SetGear call by up to delay
        // seconds.
        return gearNumber;
    }

}
