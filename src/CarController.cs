/*
 * Turns player input into driving commands for a sibling TransmissionController. OnAccelerate,
 * OnBrake, OnSteeringWheel and OnGearbox store throttle, brake, steer and gear. Each Update lets
 * unheld throttle fall back, sends speed and throttle readings to the gauge objects, and passes
 * steer, gear-scaled drive and brake to the transmission. OnAccelerate must be called on every
 * frame the pedal is held, because Update clears isAccelerate after each pass.
 */
using UnityEngine;

[RequireComponent(typeof(TransmissionController))]
public class CarController : MonoBehaviour {
    public float timeAccelerate = 15.0f;
    public float timeBrake = 10.0f;
    public float accelerateMin = 0.1f;
    public float[] multGear;
    public GameObject speedometer;
    public GameObject rpmmeter;
    private float accelerate;
    private int currentGear;
    private float brake;
    private float steeringWheel;
    private TransmissionController transmission;
    private bool isAccelerate;
    private bool isChecked = false;
    private bool isMeter = false;

    void Start() {
        transmission = GetComponent<TransmissionController>();
        if (multGear.Length == 0) {
            Debug.LogWarning("Array 'multGear' did not assign!");
        }
        // When this stays false, Update does nothing at all, so an empty gear table leaves the car
        // without input.
        if (transmission != null && multGear.Length > 0) { isChecked = true; }
        if (speedometer != null && rpmmeter != null) { isMeter = true; } 
        else { Debug.LogWarning("'Speedometer' or 'Rpmmeter' did not assign!"); }
    }

    void Update() {
        if (isChecked) {
            // Throttle falls by 1/timeAccelerate per second, about 0.067 with 15 s, and stops at
            // accelerateMin. It is never raised here, so after braking it stays at 0.
            if (!isAccelerate && accelerate > accelerateMin) {
                accelerate -= (1f / timeAccelerate) * Time.deltaTime;
                if (accelerate < accelerateMin) { accelerate = accelerateMin; }
            }
            // 3.6 converts the rigidbody's metres per second to km/h.
            float spd = transmission.rigidbodyCashed.velocity.magnitude * 3.6f;
            if (isMeter) {
                speedometer.SendMessage("SetValue", spd, SendMessageOptions.DontRequireReceiver);
                // The rev gauge shows throttle, not wheel speed: full throttle reads 8000.
                rpmmeter.SendMessage("SetValue", (8000 * accelerate), SendMessageOptions.DontRequireReceiver);
            }
            // The gear index is shifted by one, so gear -1 reads multGear[0], and the array needs
            // currentGear+2 entries. Drive is divided by speed, taken as at least 1 km/h so that a car
            // at rest gets a finite drive: throttle 0.5, ratio 20 and 10 km/h give 1.
            transmission.Move(steeringWheel, accelerate * multGear[currentGear + 1] / Mathf.Max(spd, 1f), brake);         
            // Cleared so that the next Update lets the throttle fall unless OnAccelerate is called
            // again first.
            isAccelerate = false;
        }
    }

    public void OnAccelerate(float i) {
        // Only the size of the input counts, so a negative value also opens the throttle. Full
        // pedal with timeAccelerate 15 takes 15 s to go from 0 to 1.
        accelerate += (Mathf.Abs(i) / timeAccelerate) * Time.deltaTime;
        if (accelerate > 1) { accelerate = 1f; }
        brake = 0.0f;
        isAccelerate = true;
    }

    public void OnBrake(float i) {
        // Brake builds at i per second up to 1. It is reset only by OnAccelerate.
        brake += i * Time.deltaTime;
        if (brake > 1) { brake = 1; }
        accelerate = 0.0f;
    }

    public void OnSteeringWheel(float steer) {
        steeringWheel = steer;
    }

    public void OnGearbox(int gear) {
        // This tests the gear being left, so throttle is cleared when shifting out of gear 0.
        if (currentGear == 0) {
            accelerate = 0.0f;
        }
        currentGear = gear;
    }
}
