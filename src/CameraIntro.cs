/*
 * Moves the camera from its pose at enable time to battleView over duration seconds, then disables
 * itself. Enabling it again restarts the move from the current pose.
 */
using UnityEngine;

public class CameraIntro : MonoBehaviour
{
    public Transform battleView;
    public float duration;

    float progress;
    Vector3 startPos;
    Quaternion startRot;

    void OnEnable()
    {
        progress = 0;
        startPos = transform.position;
        startRot = transform.rotation;
    }

    void Update()
    {
        progress += Time.deltaTime / duration;
        transform.position = Vector3.Lerp(startPos, battleView.position, progress);
        transform.rotation = Quaternion.Lerp(startRot, battleView.rotation, progress);
        if (progress >= 1f)
        {
            enabled = false;
        }
    }
}
