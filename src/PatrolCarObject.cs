/*
 * Drives a patrol car in an endless DOTween loop: an eased move along its forward direction, a
 * wait, the same move back to where it started, another wait, and repeat. As with CartObject, the
 * loop stops for good when the car first collides with something on the Player layer.
 */
using UnityEngine;
using DG.Tweening;

public class PatrolCarObject : MonoBehaviour
{
    float _moveTime;
    public float _moveVelo = 1f;
    public float _waitTime = 1f;
    public float _distance = 1f;

    Sequence _mySequence;

    void Start()
    {
        _moveTime = _distance / _moveVelo;

        Vector3 tempEndPoint = transform.forward * _distance;

        _mySequence = DOTween.Sequence();

        _mySequence
            .Append(transform.DOLocalMove(tempEndPoint, _moveTime)
            .SetRelative(true).SetEase(Ease.InOutSine))
            .AppendInterval(_waitTime)
            .Append(transform.DOLocalMove(-tempEndPoint, _moveTime)
            .SetRelative(true).SetEase(Ease.InOutSine))
            .AppendInterval(_waitTime)
            .SetLoops(-1, LoopType.Restart);
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Player"))
            _mySequence.Pause();
    }
}
