/*
 * Counts up frame time from GameMain.CacheDeltaTime and, once past timeout, either destroys the
 * object or, without UseRelease, hides it and restarts the count so it can be reused.
 */
using UnityEngine;

public class DestroySelf : MonoBehaviour {
    public bool UseRelease;
    private float time = 0;
    public float timeout = 0.5f;

    void Update() {
        time += GameMain.CacheDeltaTime;
        if (time > timeout) {
            if (UseRelease) {
                Destroy(gameObject);
            }
            else {
                time = 0;
                gameObject.SetActive(false);
            }
        }
    }

    public void SetTimeOut(float t) {
        timeout = t;
    }

    public void ResetTime() {
        time = 0;
    }
}
