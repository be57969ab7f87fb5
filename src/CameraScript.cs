/*
 * The orthographic game camera. moveCamera follows the tower as it grows: it keeps the last placed
 * platform where the first one stood in the start view, and zooms in as the platforms shrink, at
 * CAMERA_ZOOM_RATE of their shrink, over CAMERA_MOVE_TIME. On round over it zooms out over
 * CAMERA_OUTZOOM_TIME until the whole tower fits inside the VIEWPORT margins. reset returns to the
 * start view.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour
{
    private Camera cam;
    private Vector3 initialPosition;
    private float initialSize;

    void Awake()
    {
        cam = GetComponent<Camera>();
        initialPosition = transform.localPosition;
        initialSize = cam.orthographicSize;
    }

    public void reset()
    {
        LeanTween.cancel(gameObject);
        transform.localPosition = initialPosition;
        cam.orthographicSize = initialSize;
    }

    public void moveCamera()
    {
        GameObject initialPlatform = GameManager.inst.initialPlatform;
        GameObject lastPlatform = GameManager.inst.platformsManager.getLastFreezedPlatform(0);

        Vector3 targetPosition = initialPosition + (lastPlatform.transform.position - initialPlatform.transform.position);

        // the same shrink rule the platforms use for their animation area
        Vector3 scale = lastPlatform.transform.localScale;
        Vector3 initialScale = initialPlatform.transform.localScale;
        float ratio = scale.x > scale.z ? scale.x / initialScale.x : scale.z / initialScale.z;
        float targetSize = initialSize - initialSize * (1f - ratio) * Config.inst.CAMERA_ZOOM_RATE;

        moveTo(targetPosition, targetSize, Config.inst.CAMERA_MOVE_TIME);
    }

    public void onRoundOver()
    {
        Vector3 right = transform.right;
        Vector3 up = transform.up;
        Vector3 origin = transform.position;

        // the tower's extent across and along the view
        float minX = float.MaxValue, maxX = float.MinValue, minY = float.MaxValue, maxY = float.MinValue;
        foreach (GameObject platform in GameManager.inst.platformsManager.platforms)
        {
            for (int corner = 0; corner < 8; corner++)
            {
                Vector3 local = new Vector3((corner & 1) - 0.5f, ((corner >> 1) & 1) - 0.5f, ((corner >> 2) & 1) - 0.5f);
                Vector3 point = platform.transform.TransformPoint(local) - origin;
                float x = Vector3.Dot(point, right);
                float y = Vector3.Dot(point, up);
                minX = Mathf.Min(minX, x);
                maxX = Mathf.Max(maxX, x);
                minY = Mathf.Min(minY, y);
                maxY = Mathf.Max(maxY, y);
            }
        }

        float heightPart = 1f - Config.inst.VIEWPORT_TOP_MARGIN - Config.inst.VIEWPORT_BOTTOM_MARGIN;
        float widthPart = 1f - 2f * Config.inst.VIEWPORT_WIDTH_MARGIN;
        float size = Mathf.Max((maxY - minY) / heightPart, (maxX - minX) / (widthPart * cam.aspect)) / 2f;
        size = Mathf.Max(size, initialSize);

        // the tower's middle goes to the middle of the space the margins leave
        float marginsCenter = (Config.inst.VIEWPORT_BOTTOM_MARGIN + heightPart / 2f - 0.5f) * 2f * size;
        Vector3 targetPosition = origin + right * ((minX + maxX) / 2f) + up * ((minY + maxY) / 2f - marginsCenter);
        if (transform.parent != null)
        {
            targetPosition = transform.parent.InverseTransformPoint(targetPosition);
        }

        moveTo(targetPosition, size, Config.inst.CAMERA_OUTZOOM_TIME);
    }

    private void moveTo(Vector3 targetPosition, float targetSize, float time)
    {
        LeanTween.cancel(gameObject);
        LeanTween.moveLocal(gameObject, targetPosition, time).setEase(LeanTweenType.easeOutQuad);
        LeanTween.value(gameObject, updateSize, cam.orthographicSize, targetSize, time).setEase(LeanTweenType.easeOutQuad);
    }

    private void updateSize(float size, float ratio)
    {
        cam.orthographicSize = size;
    }
}
