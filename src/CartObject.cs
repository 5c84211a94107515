/*
 * Drives a cart in an endless DOTween loop: an eased move along its forward direction, then hide,
 * wait, show and repeat. The loop plays until the cart first collides with something on the Player
 * layer. After that, Update keeps it paused, since nothing shown sets _isRun back to true.
 */
using UnityEngine;
using DG.Tweening;

public class CartObject : MonoBehaviour
{
    float _moveTime;
    public float _moveVelo = 1f;
    public float _waitTime = 1f;
    public float _distance = 1f;

    bool _isRun = true;

    Sequence _mySequence;

    // Use this for initialization
    void Start()
    {
        // Travel time is distance over speed: _distance 4 at _moveVelo 2 takes 2 seconds, and a
        // _moveVelo of 0 gives an infinite time.
        _moveTime = _distance / _moveVelo;

        Vector3 tempStartPoint = transform.localPosition;
        Vector3 tempEndPoint = transform.forward * _distance;

        _mySequence = DOTween.Sequence();

        // The zero relative move acts as a _waitTime delay while the cart is hidden. DOTween
        // drives the sequence rather than Update, so it keeps running while the object is inactive
        // and ShowCart can show the cart again.
        _mySequence
            .Append(transform.DOLocalMove(tempEndPoint, _moveTime)
            .SetRelative(true).SetEase(Ease.InOutSine))
            .AppendCallback(HideCart)
            .Append(transform.DOLocalMove(Vector3.zero, _waitTime)
            .SetRelative(true).SetEase(Ease.Linear))
            .AppendCallback(ShowCart)
            .SetLoops(-1, LoopType.Restart);

    }
    void HideCart()
    {
        gameObject.SetActive(false);
    }
    void ShowCart()
    {
        gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        if (_isRun)
        {
            if (!_mySequence.IsPlaying())
            {
                _mySequence.Play();
            }
        }
        else
        {
            if (_mySequence.IsPlaying())
            {
                _mySequence.Pause();
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.layer == LayerMask.NameToLayer("Player"))
            _isRun = false;
    }
}
