/*
 * A vertical gear lever whose cursor slides between four detents at local y -96, -32, 32 and 96.
 * The gear index (0–3) is whichever detent's band holds the cursor, and the cursor snaps to that
 * detent on release. The index starts from Consts.MetaInfo.startGear. Every move plays a sound
 * when the index changes, shows only the matching gear image and asks the camera control to
 * recompute its transform. GameView is refreshed only on release.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class GearButton : MonoBehaviour,  IPointerDownHandler, IPointerUpHandler, IDragHandler
{
	public GameObject _objCursor;
	public List<GameObject> _imgGear;
	private GameView _gameView;

	private int _cursorIndex = Consts.MetaInfo.startGear;
	private bool _isClick = false;

	/// <summary>
	/// Detent y positions by gear index.
	/// </summary>
	private readonly List<int> _listGear = new List<int> { -96, -32, 32, 96 };

	void Start()
	{
		_gameView = MonoSingleton<UIManager>.Instance.GetView<GameView>();

        int maxIndex = _imgGear.Count;
        for (int i = 0; i < maxIndex; i++)
        {
            _imgGear[i].SetActive(i == _cursorIndex);
        }

        _objCursor.transform.localPosition = new Vector3(29, _listGear[_cursorIndex], 0);
	}

	void Update()
    {
    }

	public void OnPointerDown(PointerEventData eventData)
	{
		if (Time.timeScale == 0.0f)
		{
			return;
		}
		
		_isClick = true;
		// Screen pixels are scaled to the reference resolution before MoveObject maps them into
		// this object's local space.
		Vector2 pos = new Vector2(eventData.position.x * (Consts.Res.Width / Screen.width), eventData.position.y * (Consts.Res.Height / Screen.height));
		MoveObject(pos);
    }
	
	public void OnDrag(PointerEventData eventData)
	{
		if (Time.timeScale == 0.0f)
		{
			return;
		}		
		
		if (!_isClick)	return;
		Vector2 pos = new Vector2(eventData.position.x * (Consts.Res.Width / Screen.width), eventData.position.y * (Consts.Res.Height / Screen.height));
		MoveObject(pos);
    }

	public void OnPointerUp(PointerEventData eventData)
	{
		if (eventData == null) {
			_isClick = false;
			return;
		}
		
		if (Time.timeScale == 0.0f)
		{
			_isClick = false;			
			return;
		}		
		
		if (!_isClick)	return;
		_isClick = false;	
		
		Vector2 pos = new Vector2(eventData.position.x * (Consts.Res.Width / Screen.width), eventData.position.y * (Consts.Res.Height / Screen.height));
		
        MoveObject(pos, true);
		_gameView.Refresh();
    }
	
	public int GetCursor()
	{
		return _cursorIndex;
	}
	
	private void MoveObject(Vector3 position, bool pointerUp = false)
	{
		int tmpCursor = 0;
		
		//localPosition
		Vector3 tmpLocPos = transform.InverseTransformPoint(position);
		// Clamps the cursor to the range -96 to 96.
		tmpLocPos.y = Mathf.Clamp(tmpLocPos.y , _listGear[0], _listGear[_listGear.Count - 1]);
		_objCursor.transform.localPosition = new Vector3(29, tmpLocPos.y, 0);
		
		// The band edges are the midpoints -64, 0 and 64; for example, y = 10 fails the first two
		// tests and passes y < 64, giving index 2.
		for(int i = 0; i < _listGear.Count; i++) {
			if(i == _listGear.Count - 1) {
				tmpCursor = i;
				break;
			}
			
			if(_objCursor.transform.localPosition.y < (_listGear[i] + _listGear[i+1])/2) {
				tmpCursor = i;
				break; 
			}
		}
		
		if(_cursorIndex != tmpCursor) {
			MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn23");
		}
        GameObject.Find("btnCameraControl").GetComponent<CameraControlButton>().SetCameraTransform();
        _cursorIndex = tmpCursor;

        int maxIndex = _imgGear.Count;
        for (int i = 0; i < maxIndex; i++)
		{
			_imgGear[i].SetActive(i == _cursorIndex);
		}
		
		if (pointerUp)
		{
			// On release, the cursor snaps from the drag position to the exact detent.
			_objCursor.transform.localPosition = new Vector3(29, _listGear[_cursorIndex], 0);
		}
	}
}
