/*
 * A steering wheel rotated by dragging around its centre. The accumulated angle is kept in _RotZ,
 * clamped to ±540°, and read by GetAngle. OnPointerDown stores the vector from the wheel centre to
 * the touch in UI-root units. Each drag adds the signed angle between the previous and current
 * vectors, then keeps the current one. A touch within 50 units of the centre does not grab the
 * wheel and plays a sound instead. When not held, Update springs the angle back toward zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HandleButton : MonoBehaviour,  IPointerDownHandler, IPointerUpHandler, IDragHandler
{
	public Vector2 _point;
	private float _RotZ = 0;
	private bool _isHandling = false;
	/// <summary>
	/// In degrees per second: at 100, a wheel at 540° takes 5.4 s to return.
	/// </summary>
	private float _toZeroVelocity = 100.0f;

	void Update()
	{
		SetRotateToZero(Time.deltaTime * _toZeroVelocity);
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (Time.timeScale == 0.0f)
		{
			return;
		}

		_isHandling = true;
		
		RectTransform tmpRect = MonoSingleton<UIManager>.Instance.uiRootTransform.GetComponent<RectTransform>();
		float screenWidth = tmpRect.rect.width;
		float myScreenWidth = Screen.width;
		
		float screenHeight = tmpRect.rect.height;
		float myScreenHeight = Screen.height;

		// The touch is measured from the screen centre and the wheel from the reference-resolution
		// centre, then the touch is scaled by the UI-root size over the screen size so both are in
		// the same units.
		Vector2 position = eventData.position + new Vector2(-Screen.width / 2, -Screen.height / 2);
		Vector2 parentPos = (Vector2)base.transform.position + new Vector2(-Consts.Res.Width / 2, -Consts.Res.Height / 2);
		
        Vector2 tmpPos = new Vector2(position.x * (screenWidth / myScreenWidth), position.y * (screenHeight / myScreenHeight));
        _point = tmpPos - parentPos;
		// A press this close to the hub leaves _isHandling false, so later drags do nothing.
		if (_point.magnitude < 50 )
		{
			_isHandling = false;
			MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn26");
		}
	}
	
	public void OnDrag(PointerEventData eventData)
	{
		if (Time.timeScale == 0.0f)
		{
			return;
		}		
		var camera = GameObject.Find("UICamera").GetComponent<Camera>();
		var worldPos = camera.ScreenToWorldPoint(new Vector3(0, 0, 1000));
		Debug.Log(worldPos);

        if (_isHandling)
		{
			Vector2 position = eventData.position + new Vector2(- Screen.width / 2, - Screen.height / 2);
			Vector2 parentPos = (Vector2)base.transform.position + new Vector2(-Consts.Res.Width / 2, -Consts.Res.Height / 2);
			
			RectTransform tmpRect = MonoSingleton<UIManager>.Instance.uiRootTransform.GetComponent<RectTransform>();
			float screenWidth = tmpRect.rect.width;
			float myScreenWidth = Screen.width;
			
			float screenHeight = tmpRect.rect.height;
			float myScreenHeight = Screen.height;
			
			Vector2 tmpPos = new Vector2(position.x * (screenWidth / myScreenWidth), position.y * (screenHeight / myScreenHeight));
			Vector2 normalPos = tmpPos - parentPos;
			
			//Angle은 항상 0부터 180.0f만 리턴함.
			float angle = Vector2.Angle(_point, normalPos);
			
			//Cross는 z좌표는 좌표계의 Z축 방향에 결과를 리턴, 
			// The dot with _point turned 90° counter-clockwise gives that z: negative for a clockwise drag,
			// which turns the wheel clockwise, to a negative Z angle, as the finger goes.
			float direction = (Vector2.Dot(new Vector2(-_point.y, _point.x), normalPos) < 0) ? -1 : 1;

			_RotZ += angle * direction;
			_RotZ = Mathf.Clamp(_RotZ, -540.0f, 540.0f);
			// Each drag measures only the turn since the last event, so one event adds at most
			// 180°.
			_point = normalPos;
			transform.localRotation = Quaternion.Euler(0, 0, _RotZ);
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (eventData == null) {
			_isHandling = false;
			return;
		}
		
		if (Time.timeScale == 0.0f)
		{
			_isHandling = false;
			return;
		}		
		_isHandling = false;
    }

	public float GetAngle()
	{
		return _RotZ;
	}

	public void SetRotateToZero(float angle)
	{
		if (!_isHandling)
		{
			// Clamping to the zero side makes the return stop at 0 instead of overshooting.
			if (_RotZ < 0)
			{
				_RotZ = Mathf.Clamp(_RotZ + angle, -540.0f, 0f);
			}
			else
			{
				_RotZ = Mathf.Clamp(_RotZ - angle, 0, 540.0f);
			}
			transform.localRotation = Quaternion.Euler(0, 0, _RotZ);
		}
	}

	public void SetToZeroVelocity(float velocity)
	{
		_toZeroVelocity = velocity;
	}
}
