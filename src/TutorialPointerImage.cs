/*
 * The pointing hand of the stage tutorials. SetTarget shows it beside a target (a world position
 * in the UI) at the given offset, bobbing out along that offset and back, mirrored when flip is
 * set; Hide hides it. GameView calls SetTarget on every refresh, so the bob keeps its phase. The
 * target is kept in the parent's space, so it stays right when the view is moved after the call.
 */
using UnityEngine;

public class TutorialPointerImage : MonoBehaviour
{
    private Vector3 _target;
    private Vector3 _offset;
    private float _time;

    public void SetTarget(Vector3 position, Vector3 offset, bool flip = false)
    {
        _target = transform.parent.InverseTransformPoint(position);
        _offset = offset;

        transform.localScale = new Vector3(flip ? -1 : 1, 1, 1);
        gameObject.SetActive(true);

        Move();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void Update()
    {
        _time += Time.deltaTime;

        Move();
    }

    // Between one and two offsets from the target, once a second.
    void Move()
    {
        transform.localPosition = _target + _offset * (1.5f + 0.5f * Mathf.Sin(_time * 2 * Mathf.PI));
    }
}
