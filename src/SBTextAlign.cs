/*
 * Scrolls a long list of paragraphs by reusing three stacked Text labels that always show a window
 * of three consecutive texts starting at _realIndex. The drag handlers move the rect directly and
 * keep the last vertical delta. After it is released, refreshScroll turns that delta into decaying
 * momentum. refreshScroll also springs the rect back past either end. When the rect scrolls past a
 * label boundary plus a margin, it shifts the window by one text and rebuilds the labels.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections;

[ExecuteInEditMode()]
public class SBTextAlign : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    [SerializeField]
    private bool _isSpring = true;
    [SerializeField]
    private float _springValue = 50f;

    /// <summary>
    /// Each flag is raised when a spring is launched past one end and cleared once the position
    /// reaches that limit, where the position is pinned and velocity stops.
    /// </summary>
    private bool _isSpringBackZero = false;
    private bool _isSpringBackMax = false;

    private RectTransform _content;

    [SerializeField]
    private RectTransform _viewPort;

    [SerializeField]
    private RectTransform[] _txtLabels = new RectTransform[3];

	private RectTransform _rectTransform;

    private RectTransform rectTransform
    {
        get
        {
            if (_rectTransform == null)
                _rectTransform = GetComponent<RectTransform>();
            return _rectTransform;
        }
    }

    // 3줄규격
    [SerializeField,TextArea()]
    private string[] _texts;

    private bool _isDrag = false;

    /// <summary>
    /// Margin past a label boundary before the window shifts, so small movements around a boundary
    /// don't flip the window back and forth.
    /// </summary>
    private const float SCROLL_SHIFT_OFFSET = 50f;

    /// <summary>
    /// _applyIndex is the window the labels currently show, _realIndex the window the scroll asks
    /// for, and _maxIndex the last valid start.
    /// </summary>
    private int _applyIndex;
    private int _realIndex;
    private int _maxIndex;

    private float _deltaValue;
    
    void OnEnable()
    {
        _content = GetComponent<RectTransform>();
        // At least three texts are needed; with exactly three, _maxIndex is 0 and the window never
        // shifts.
        _maxIndex = _texts.Length - 3;
        
        StartCoroutine(refreshScroll());
    }

    private void resetTextBox()
    {
        // Labels stack downward from y 0, each sized to its preferred height: heights 100, 80 and
        // 120 give positions 0, -100 and -180 and a content height of 300.
        Vector2 sizeVec = Vector2.zero;

        for (int i = 0; i < _txtLabels.Length; i++)
        {
            _txtLabels[i].anchoredPosition = sizeVec;
            _txtLabels[i].GetComponent<Text>().text = _texts[_realIndex + i];

            _txtLabels[i].sizeDelta = new Vector2(0f, _txtLabels[i].GetComponent<Text>().preferredHeight);

            sizeVec.y -= _txtLabels[i].GetComponent<Text>().preferredHeight;
        }

        _content.sizeDelta = new Vector2(sizeVec.x, -sizeVec.y);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        _isDrag = true;
        _deltaValue = 0;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        _isDrag = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        rectTransform.anchoredPosition += new Vector2(0f, eventData.delta.y);
        // Only the last frame's delta is kept, and it becomes the release velocity.
        _deltaValue = eventData.delta.y;
    }

    private IEnumerator refreshScroll()
    {
        yield return new WaitForSeconds(0.1f);
        resetTextBox();
        yield return null;

        while (true)
        {
            var value = rectTransform.anchoredPosition.y;

            // Debug
            if (Input.GetMouseButtonDown(0))
            {
                _isDrag = true;
                _deltaValue = 0f;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                _isDrag = false;
            }

            // move and slow down
            if (_isDrag == false)
            {
                value += _deltaValue;
                // Velocity decays by 2% per frame: a release delta of 10 moves 10, 9.8, 9.6 and so
                // on, gliding toward about 500 units in total.
                _deltaValue *= 0.98f;
            }

            if (_isSpringBackZero && value >= 0)
            {
                _isSpringBackZero = false;
                _deltaValue = 0;
                value = 0f;
            }

            if (_isSpringBackMax)
            {
                if (value <= rectTransform.rect.height - _viewPort.rect.height)
                {
                    _isSpringBackMax = false;
                    _deltaValue = 0;
                    value = rectTransform.rect.height - _viewPort.rect.height;
                }
            }

			// With label heights 100 and 80, the window moves forward once the value exceeds 230
			// and back once it falls below 50.
			float minHeight = _txtLabels[0].sizeDelta.y - SCROLL_SHIFT_OFFSET;
            float maxHeight = _txtLabels[0].sizeDelta.y + _txtLabels[1].sizeDelta.y + SCROLL_SHIFT_OFFSET;

            if (_realIndex < _maxIndex && value > maxHeight)
            {
                _realIndex++;
                // The position is pulled back by the middle label's height, because that much
                // content leaves the top when the window advances.
                value -= _txtLabels[1].sizeDelta.y;
            }
            else if (_realIndex > 0 && value < minHeight)
            {
                _realIndex--;
                value += _txtLabels[1].sizeDelta.y;
            }

            if (_realIndex < 0)
            {
                _realIndex = 0;
            }
            else if (_realIndex > _maxIndex)
            {
                _realIndex = _maxIndex;
            }

            // The labels are rebuilt only when the window changes. The old boundary is subtracted
            // before the rebuild and the new first-label boundary is added after it, because the
            // new texts change the label heights.
            if (_applyIndex != _realIndex)
            {
                // minus current position

               if (_applyIndex > _realIndex) { value -= maxHeight - SCROLL_SHIFT_OFFSET;}
               else { value -= minHeight + SCROLL_SHIFT_OFFSET; }

                resetTextBox();

                // plus current position
				float tempMinHeight = _txtLabels[0].sizeDelta.y;
                float tempMaxHeight = _txtLabels[0].sizeDelta.y + _txtLabels[1].sizeDelta.y;

                if (_applyIndex > _realIndex) {  value += tempMaxHeight;}
                else { value += tempMinHeight; }

                _applyIndex = _realIndex;

                yield return new WaitForEndOfFrame();
            }
            {
                // Past the top, a spring launches +_springValue back toward 0; without a spring
                // the position is clamped.
                if (value < 0f)
                {
                    if (_isSpring)
                    {
                        _isSpringBackZero = true;
                        _deltaValue = _springValue;
                    }
                    else
                    {
                        value = 0f;
                    }
                }

                // A bottom limit exists only when the content is taller than the viewport;
                // otherwise the content is held at 0 or below.
                if (_viewPort.rect.height < rectTransform.rect.height)
                {
                    if (value > rectTransform.rect.height - _viewPort.rect.height)
                    {
                        if (_isSpring)
                        {
                            _isSpringBackMax = true;
                            _deltaValue = -_springValue;
                        }
                        else
                        {
                            value = rectTransform.rect.height - _viewPort.rect.height;
                        }
                    }
                }
                else if (value > 0f)
                {
                    value = 0f;
                }

                rectTransform.anchoredPosition = new Vector2(0f, value);
                yield return null;
            }
        }
    }
    
}
