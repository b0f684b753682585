/*
 * Drives a wheeled rigidbody from one-shot commands. The three-argument Move stores steer, drive
 * and brake. Each FixedUpdate applies them to the wheel colliders, copies each collider's pose
 * onto its visible wheel, then zeroes the commands. A caller must therefore send Move again before
 * every physics step, or the car coasts with its rear brakes on. Start pairs colliders with wheel
 * transforms by index.
 */
using UnityEngine;

public class TransmissionController : MonoBehaviour {
    public float wheelOffset = 0.1f;
    public float wheelRadius = 0.13f;
    public float maxSteerAngle = 30f;
    public float maxAccelerate = 25f;
    public float maxBrake = 50f;
    public WheelCollider[] WheelColFront;
    public WheelCollider[] WheelColRear;
    public Transform[] wheelsFront;
    public Transform[] wheelsRear;
    /// <summary>
    /// Its localPosition becomes the rigidbody's centre of mass, which Unity reads in the
    /// rigidbody's local space.
    /// </summary>
    public Transform centerOfMass;
    [HideInInspector]
    public Rigidbody rigidbodyCashed;
    protected WheelData[] wheels;
    private float accelerate;
    private float steer;
    private float brake;

    public class WheelData {
        public Transform wheelTransform;
        public WheelCollider wheelCollider;
        public Vector3 wheelStartPos;
        public float rotation;        
    }

    void Start() {
        rigidbodyCashed = GetComponent<Rigidbody>();
        rigidbodyCashed.centerOfMass = centerOfMass.localPosition;
        // Front wheels fill the first slots and rear wheels follow. Each wheel transform array
        // must be at least as long as its collider array.
        wheels = new WheelData[WheelColFront.Length + WheelColRear.Length];
        for (int i = 0; i < WheelColFront.Length; i++) {
            wheels[i] = SetupWheels(wheelsFront[i], WheelColFront[i]);
        }
        for (int i = 0; i < WheelColRear.Length; i++) {
            wheels[i + WheelColFront.Length] = SetupWheels(wheelsRear[i], WheelColRear[i]);
        }
    }

    void FixedUpdate() {
        Move();
        UpdateWheels();
        accelerate = 0;
        steer = 0;
        brake = 0;
    }

    public void Move(float pSteer, float pAccelerate, float pBrake) {
        steer = pSteer;
        accelerate = pAccelerate;
        brake = pBrake;
    }

    private void Move() {
        foreach (WheelCollider wc in WheelColFront) {
            // Steer is a fraction of maxSteerAngle, applied to the front wheels only: 0.5 with 30
            // gives 15 degrees.
            wc.steerAngle = steer * maxSteerAngle;
        }
        // Braking takes priority over drive. Each step cuts motor torque by the brake fraction, so
        // brake 0.5 halves it and brake 1 removes it.
        if (brake > 0) {
            foreach (WheelCollider wc in WheelColFront) {
                wc.brakeTorque = brake * maxBrake;
                wc.motorTorque -= (wc.motorTorque * brake);
            }
            foreach (WheelCollider wc in WheelColRear) {
                wc.brakeTorque = brake * maxBrake;
                wc.motorTorque -= (wc.motorTorque * brake);
            }
        } else if (accelerate != 0) {
            foreach (WheelCollider wc in WheelColFront) {
                wc.brakeTorque = 0;
                // Every wheel gets the same drive: 0.4 with maxAccelerate 25 gives torque 10 per
                // wheel.
                wc.motorTorque = accelerate * maxAccelerate;
            }
            foreach (WheelCollider wc in WheelColRear) {
                wc.brakeTorque = 0;
                wc.motorTorque = accelerate * maxAccelerate;
            }
        } else {
            // With no input only the rear wheels hold full brake; the front wheels lose their motor
            // torque, and their brake torque stays as last set.
            foreach (WheelCollider wc in WheelColFront) {
                wc.motorTorque = 0;
            }
            foreach (WheelCollider wc in WheelColRear) {
                wc.brakeTorque = maxBrake;
                wc.motorTorque = 0;
            }
        }
    }

    private WheelData SetupWheels(Transform wheel, WheelCollider wcol) {
        return new WheelData() { wheelTransform = wheel, wheelCollider = wcol, wheelStartPos = wheel.transform.localPosition };
    }

    private void UpdateWheels() {
        foreach (WheelData wd in wheels) {
            Vector3 pos; Quaternion quat;
            // GetWorldPose returns the collider's wheel position and rotation after suspension and
            // spin, so the visible wheels follow the physics.
            wd.wheelCollider.GetWorldPose(out pos, out quat);
            wd.wheelTransform.position = pos;
            wd.wheelTransform.rotation = quat;
        }
    }
}
