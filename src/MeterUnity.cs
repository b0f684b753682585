/*
 * Moves a gauge needle toward a target set by SetValue at a fixed rate, so that crossing the whole
 * range 0 to valueMax takes smoothReverseTime seconds, rotating the arrow around Z by the matching
 * angle each frame.
 */
using UnityEngine;

public class MeterUnity : MonoBehaviour
{

    // arrow 
    public Transform arrow;

    // min angle
    public float angleZMin;

    // max angle
    public float angleZMax = 180;

    // max value
    public float valueMax = 1;

    // change value time
    public float smoothReverseTime = 0.3f;

    private float value;
    private float nextValue;
    private float angle;

	// Use this for initialization
	void Start () {
        // Degrees per unit of value; with min 0, max 180 and valueMax 1 this is 180.
        angle = (angleZMax - angleZMin) / valueMax;
	}
	
	// Update is called once per frame
	void Update () {

        if (nextValue != value)
        {
            float sign = Mathf.Sign(nextValue - value);
            float count = Mathf.Abs(nextValue - value);
            // Largest step this frame: with valueMax 1, 0.3 s and 0.02 s frames it is about 0.067,
            // so 0 to 0.5 takes 8 frames.
            float toSetSmoothTime = valueMax / smoothReverseTime * Time.deltaTime;
            if (count > toSetSmoothTime)
            {
                count = toSetSmoothTime;
            }
            float nextVal = value + count * sign;
            // Targets outside 0..valueMax are clamped and replaced, so the needle stops at the
            // limit.
            if (nextVal > valueMax)
            {
                count = valueMax - value;
                value = valueMax;
                nextValue = valueMax;
            }
            else if (nextVal < 0)
            {
                count = value;
                value = 0;
                nextValue = 0;
            }
            else
            {
                value = nextVal;
            }

            Quaternion arrowRot = arrow.rotation;
            Vector3 arrowAngle = arrowRot.eulerAngles;
            // Only the change in value is added to the current rotation, so the arrow's starting
            // rotation stands for value 0.
            arrow.rotation = Quaternion.Euler(
                new Vector3(arrowAngle.x,
                    arrowAngle.y,
                    arrowAngle.z + angle * count * sign)
            );
        }
	}

    public void SetValue(float val)
    {
        nextValue = val;
    }

    public float GetValue()
    {
        return value;
    }

}
