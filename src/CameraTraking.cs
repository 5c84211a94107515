/*
 * Moves this object onto a scene object named MainCameraTarget every physics step, easing position
 * and rotation toward it or copying them outright when snapping is set.
 */
using UnityEngine;

public class CameraTraking : MonoBehaviour
{
    GameObject _targetObject = null;

    bool _isImmidiatly = false;

    bool _isTracking = true;

    void Start()
    {

    }

    public void SetTracking(bool isTracking)
    {
        _isTracking = isTracking;
    }

    public void SetImmidiatly(bool isImmidiatly)
    {
        _isImmidiatly = isImmidiatly;
    }


    void FixedUpdate()
    {
        if (_targetObject == null)
        {
            // Searched by name each step until found, then kept.
            _targetObject = GameObject.Find("MainCameraTarget");
        }

        if (_targetObject == null)
        {
            return;
        }

        if (_isImmidiatly == false &&
            Vector3.Distance(transform.position, _targetObject.transform.position) > 0.0001f)
        {
            // At a 0.02 s step the factor is 0.1, closing 10% of the remaining gap; once within
            // 0.0001 units the else branch snaps exactly.
            transform.position = Vector3.Lerp(transform.position, _targetObject.transform.position, Time.deltaTime * 5.0f);
            transform.rotation = Quaternion.Lerp(transform.rotation, _targetObject.transform.rotation, Time.deltaTime * 5.0f);

        }
        else
        {
            transform.position = _targetObject.transform.position;
            transform.rotation = _targetObject.transform.rotation;
        }

    }
}
