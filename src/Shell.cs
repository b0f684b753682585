/*
 * Destroys each shell after life seconds, a static value shared by every shell.
 */
using UnityEngine;

public class Shell : MonoBehaviour {
    public static float life = 2.0f;
    private float timer = 0.0f;

    void Update() {
        if (timer < life) {
            timer += Time.deltaTime;
        } else {
            Destroy(gameObject);
        }
    }
}
