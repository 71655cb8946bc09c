/*
 * Keeps the horizontal field of view fixed by recomputing this camera's vertical FOV from the main
 * camera's aspect.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class Letterboxing : MonoBehaviour {
    private Camera cam;
    public float horizontalFOV = 120;

    void Start() {
        cam = gameObject.GetComponent<Camera>();
    }

    void Update() {
        // It updates only every 100th frame, so the inspector FOV holds until frame 100.
        if (Time.frameCount % 100 != 0) {
            return;
        }

        cam.fieldOfView = calcVerticalFOV(this.horizontalFOV, Camera.main.aspect);
    }

    private float calcVerticalFOV(float hFOVInDeg, float aspectRatio) {
        float hFOVInRads = hFOVInDeg * Mathf.Deg2Rad;

        // For 120° at a 16:9 aspect: tan(60°)=1.732, /1.778=0.974, atan gives 44.3°, doubled ≈
        // 88.5° vertical.
        float vFOVInRads = 2 * Mathf.Atan(Mathf.Tan(hFOVInRads / 2) / aspectRatio);

        float vFOV = vFOVInRads * Mathf.Rad2Deg;

        return vFOV;
    }
}
