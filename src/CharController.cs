/*
 * Moves, turns and fires a character through a CharacterController. OnMove, OnRotate and Shoot
 * only store input, and Update uses it each frame, then clears the move and turn input. So OnMove
 * and OnRotate must be called on every frame their input lasts. A shot is fired only once
 * delayShoot seconds have passed since the last one.
 */
using UnityEngine;

public class CharController : MonoBehaviour {
    public float speed = 6.0f;
    public float jumpSpeed = 8.0f;
    public float gravity = 20.0f;
    public float angleRotation = 45.0f;
    public float powerShoot = 250;
    public float delayShoot = 0.5f;
    public Object shellPrefab;
    public Transform gun;
    /// <summary>
    /// Seconds since the last shot or since start. It keeps counting while no shot is asked for, so
    /// the first Shoot after a pause fires on the next Update.
    /// </summary>
    private float timer = 0.0f;
    private bool isShoot = false;
    private CharacterController chcr;
    // Kept from frame to frame, so that gravity builds up while in the air.
    private Vector3 move = Vector3.zero;

    void Start() {
        chcr = GetComponent<CharacterController>();
    }

    void Update() {
        timer += Time.deltaTime;
        if (isShoot && timer >= delayShoot) {
            // The shell appears 1.8 units ahead of the gun and ignores this character's collider,
            // so it cannot hit the shooter.
            GameObject shellGO = (GameObject)Instantiate(shellPrefab, gun.position + gun.forward * 1.8f, Quaternion.identity);
            Collider currentCol = GetComponent<Collider>();
            Physics.IgnoreCollision(currentCol, shellGO.GetComponent<Collider>());
            Rigidbody shellRigid = shellGO.GetComponent<Rigidbody>();
            shellRigid.AddRelativeForce(gun.forward * powerShoot, ForceMode.Impulse);
            isShoot = false;
            timer = 0.0f;
        }
        if (chcr.isGrounded) {
            // Horizontal speed and jump are set only on the ground. In the air, move keeps its
            // last horizontal part and only gravity changes it.
            move = new Vector3(deltaMove.x, 0.0f, deltaMove.y);
            move *= speed;
            if (Input.GetButton("Jump")) {
                move.y = jumpSpeed;
            }
        }
        move.y -= gravity * Time.deltaTime;
        chcr.Move(move * Time.deltaTime);
        // Stick input of 0.5 or less on both axes is ignored. The turn eases toward the new facing
        // by twice deltaTime of the remaining angle each frame.
        if (Mathf.Abs(deltaRot.x) > 0.5f || Mathf.Abs(deltaRot.y) > 0.5f) {
            Vector3 lookDir = new Vector3(deltaRot.x, 0.0f, deltaRot.y);
            Quaternion rotation = Quaternion.LookRotation(lookDir);
            transform.rotation = Quaternion.Lerp(transform.rotation, rotation, Time.deltaTime * 2);
        }
        deltaMove = Vector2.zero;
        deltaRot = Vector2.zero;
    }

    private Vector2 deltaMove;
    private Vector2 deltaRot;
    public void OnMove(Vector2 delta) {
        deltaMove = delta;
    }

    public void OnRotate(Vector2 rot) {
        deltaRot = rot;
    }

    public void Shoot() {
        isShoot = true;
    }
}
