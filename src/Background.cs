/*
 * Every frame, stretches the backdrop to the camera's width, keeps it square and pinned to the
 * bottom edge of the view, and lowers its container as the score grows. The aspect ratio is read
 * once in Awake, and snow and stars are rescaled by the same factor as the backdrop.
 */
using UnityEngine;
using UnityEngine.UI;

public class Background : MonoBehaviour {
    public Camera cameraToUse;
    public GameObject container;
    public ParticleSystem snow;
    public ParticleSystem stars;

    private Vector3 initialScale;
    private float initialCameraHeight;
    private float destinationY;
    private float aspectRatio;

    void Awake() {
        initialScale = transform.localScale;

        aspectRatio = (float)Screen.width / (float)Screen.height;
        initialCameraHeight = cameraToUse.orthographicSize * 2;
    }

    void Start() {
        fitSize();
    }

    void Update() {
        fitSize();
    }

    public void fitSize() {
        Vector3 myScale = transform.localScale;
        Vector3 myPos = transform.localPosition;
        Vector3 cPos = container.transform.localPosition;

        float cameraHeight = cameraToUse.orthographicSize * 2;
        float cameraWidth = cameraHeight * aspectRatio;

        myScale.x = cameraWidth;
        myScale.y = myScale.x;

        myPos.y = -cameraHeight / 2;

        // The target y falls by BKG_LIFT_SPEED per point. A lower target is approached by a fixed
        // step per frame, e.g. speed 0.5 and animation duration 0.25 give 0.5/12/0.25, about
        // 0.167. A higher target is taken at once.
        destinationY = -Model.inst.score * Config.inst.BKG_LIFT_SPEED;
        if (destinationY < cPos.y) {
            cPos.y -= Config.inst.BKG_LIFT_SPEED / 12 / GameManager.inst.platformsManager.platformAnimationDuration;
        } else {
            cPos.y = destinationY;
        }

        // The container never rises above y 0.
        if (cPos.y > 0) {
            cPos.y = 0;
        }

        transform.localScale = myScale;
        transform.localPosition = myPos;
        container.transform.localPosition = cPos;

        if (snow != null && snow.gameObject.activeSelf) {
            snow.transform.localScale = myScale.y / initialScale.y * Vector3.one;
        }

        if (stars != null && stars.gameObject.activeSelf) {
            stars.transform.localScale = myScale.y / initialScale.y * Vector3.one;
        }
    }
}
