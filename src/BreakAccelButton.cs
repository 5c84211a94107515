/*
 * Tracks which pedal is held (none, accelerator or brake), set either by the X and Z keys or by a
 * pointer pressed and dragged across two pedal images. GetCursor exposes the result, and GameView
 * is asked to Refresh whenever it changes. Pointer input goes through DragEvent, which picks the
 * pedal under the pointer's current raycast and swaps the alpha of the idle and pressed images.
 * Keyboard input only updates the index and refreshes; it leaves the images alone. While time
 * scale is zero, presses and drags are ignored, but a release still forces neutral.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BreakAccelButton : MonoBehaviour,  IPointerDownHandler, IPointerUpHandler, IDragHandler
{
	public Image _imgBreak;
	public Image _imgAccel;
	public Image _imgBreaking;
	public Image _imgAcceling;
	private GameView _gameView;

	private int _cursorIndex = 0;
	private bool _isClick = false;
	
	void Start()
	{
		_gameView = MonoSingleton<UIManager>.Instance.GetView<GameView>();
		// Pressed-state images start almost transparent, so the idle pedals show first.
		_imgAcceling.color = new Color(1, 1, 1, 0.01f);
		_imgBreaking.color = new Color(1, 1, 1, 0.01f);
	}

	void Update()
    {
		if (Input.GetKeyDown(KeyCode.X))
		{
			_cursorIndex = 1;
			_gameView.Refresh();
		}

		if (Input.GetKeyDown(KeyCode.Z))
		{
			_cursorIndex = 2;
			_gameView.Refresh();
		}

		// Held keys re-assert the index every frame without a Refresh; with both held, Z wins
		// because it is checked last.
		if (Input.GetKey(KeyCode.X))
		{
			_cursorIndex = 1;
		}
		
		if (Input.GetKey(KeyCode.Z))
		{
			_cursorIndex = 2;
		}
		
		// Releasing either key drops to neutral even if the other key is held; the GetKey checks
		// set the index again on the next frame.
		if (Input.GetKeyUp(KeyCode.X))
		{
			_cursorIndex = 0;
			_gameView.Refresh();
		}

		if (Input.GetKeyUp(KeyCode.Z))
		{
			_cursorIndex = 0;
			_gameView.Refresh();
		}
		
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (Time.timeScale == 0.0f)
		{
			return;
		}
		
		_isClick = true;
		DragEvent(eventData);
    }
	
	public void OnDrag(PointerEventData eventData)
	{
		if (Time.timeScale == 0.0f)
		{
			return;
		}		
		
		if (!_isClick)	return;
		DragEvent(eventData);
    }

	public void OnPointerUp(PointerEventData eventData)
	{
		// DragEvent never reads eventData when pointerUp is true, so a null event can still reset
		// the pedals.
		if (eventData == null) {
			DragEvent(eventData, true);
			_isClick = false;
			return;
		}
		
		if (Time.timeScale == 0.0f)
		{
			DragEvent(eventData, true);
			_isClick = false;			
			return;
		}		
		
		// A release with no counted press, such as one pressed during a pause, changes nothing.
		if (!_isClick)	return;
		_isClick = false;	
		
		DragEvent(eventData, true);
    }
	
	//Swipe touch 처리
	private void DragEvent(PointerEventData eventData, bool pointerUp = false)
	{
		int tmpCursor = 0;
		if (pointerUp) {	//pointer up일때 중립
			tmpCursor = 0;
		} else {			//drag, pointerdown일때 가속, 감속 처리
			// Dragging off both pedal images while still pressed falls through to neutral.
			var raycast = eventData.pointerCurrentRaycast;
			if (raycast.gameObject == _imgAccel.gameObject) {
				tmpCursor = 1;
			}
			else if (eventData.pointerCurrentRaycast.gameObject == _imgBreak.gameObject) {			
				tmpCursor = 2;
			}
			else {
				tmpCursor = 0;
			}
		}
		//각 if문으로 나눌 필요가 없음.
		if (tmpCursor != _cursorIndex)
		{
			_cursorIndex = tmpCursor;
			_gameView.Refresh();
		}
		
		switch (_cursorIndex)
		{
			case 0:		//중립 상태
				_imgAccel.color = new Color(1, 1, 1, 1);
				_imgBreak.color = new Color(1, 1, 1, 1);
				_imgAcceling.color = new Color(1, 1, 1, 0.01f);
				_imgBreaking.color = new Color(1, 1, 1, 0.01f);
				break;
			case 1:		//가속
				_imgAccel.color = new Color(1, 1, 1, 0.01f);
				_imgBreak.color = new Color(1, 1, 1, 1);
				_imgAcceling.color = new Color(1, 1, 1, 1);
				_imgBreaking.color = new Color(1, 1, 1, 0.01f);
				break;
			case 2:		//감속
				_imgAccel.color = new Color(1, 1, 1, 1);
				_imgBreak.color = new Color(1, 1, 1, 0.01f);
				_imgAcceling.color = new Color(1, 1, 1, 0.01f);
				_imgBreaking.color = new Color(1, 1, 1, 1);
				break;
		}		
	}
	
	/// <summary>
	/// 0 is neutral, 1 accelerator, 2 brake.
	/// </summary>
	public int GetCursor()
	{
		return _cursorIndex;
	}
}
