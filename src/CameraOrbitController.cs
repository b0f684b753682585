/*
 * Keeps a camera orbiting a target. The input methods change a stored Euler rotation and a
 * distance, and LateUpdate rebuilds the camera's position and rotation from them each frame, after
 * every Update has moved the target.
 */
using UnityEngine;

public class CameraOrbitController : MonoBehaviour {
    public Transform target;
    public float distance = 3.0f;
    public float distanceMin = 1.0f;
    public float distanceMax = 25.0f;
    public float offsetY = 0.5f;
    public float multAngleHoriz = 10.0f;
    public float multAngleVert = 25.0f;
    public float limitAngleMinVert = 5.0f;
    public float limitAngleMaxVert = 45.0f;
    /// <summary>
    /// Euler angles in degrees: x is pitch, y is yaw.
    /// </summary>
    private Vector3 angleRot = Vector3.zero;

    void Start() {
        angleRot = transform.rotation.eulerAngles;
    }

    void LateUpdate() {
        if (target) {
            transform.position = target.position;
            transform.rotation = Quaternion.Euler(angleRot);
            // Set after the rotation, so the backward and upward offsets follow the camera's own
            // axes and the target stays in front of it.
            transform.position = transform.position - transform.forward * distance + transform.up * offsetY;
        }
    }

    public void Zoom(float zoom) {
        if (target && zoom != 0) {
            distance += zoom * Time.deltaTime;
            if (distance < distanceMin) {
                distance = distanceMin;
            }
            if (distance > distanceMax) {
                distance = distanceMax;
            }
        }
    }

    public void OnRotate(Vector2 delta) {
        // Stick y drives pitch and stick x drives yaw: delta (0, 1) with multAngleHoriz 10 at a
        // 0.02 s frame adds 0.2 degrees of pitch.
        angleRot.x += multAngleHoriz * Time.deltaTime * delta.y;
        angleRot.y += multAngleVert * Time.deltaTime * delta.x;
        angleRot.x = ClampAngle(angleRot.x, limitAngleMinVert, limitAngleMaxVert);
    }

    public void SetAngle(Vector3 angle) {
        angleRot = angle;
    }

    float ClampAngle(float angle, float min, float max) {
        // Wraps at most once by 360 and then clamps, so with limits 5 and 45 an angle of 50
        // becomes 45.
        if (angle < -360)
            angle += 360;
        if (angle > 360)
            angle -= 360;
        return Mathf.Clamp(angle, min, max);
    }
}
