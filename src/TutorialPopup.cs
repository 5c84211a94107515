/*
 * Plays a short hand-gesture tutorial over the game screen for certain stages and then closes
 * itself. Initialize reads stageNum, targetPos and exit from the options, binds the child images,
 * finds the camera control button, main camera and camera target by name, and builds a DOTween
 * sequence for the stage. Stages 1 and 3 animate a hand image and close when the sequence
 * completes; stages 2 and 4 close at once, and other stage numbers leave the popup open with
 * nothing playing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialPopup : ViewBase {
	protected Image _imgBg;
	protected Image _imgSideArrow;
	protected Image _imgSteeringArrow;
	protected Image _imgHand;
	protected Image _imgHandle;

	protected int _stageNum;
	protected Vector3 _targetPos;
	/// <summary>
	/// Has no default, so it must come through the exit option for the closing steps to run.
	/// </summary>
	protected Consts.LambdaFunc _exitCallback;	

	public static string GetViewName() {
		return "TutorialPopup";
	}
	private void Start() {	
		Debug.Log ("TutorialPopup Start ");
	}
	protected override void SetChild() {
		_imgBg = transform.Find ("imgBg").GetComponent<Image> ();
		_imgSideArrow = transform.Find ("imgSideArrow").GetComponent<Image> ();
		_imgSteeringArrow = transform.Find ("imgSteeringArrow").GetComponent<Image> ();
		_imgHand = transform.Find ("imgHand").GetComponent<Image> ();
		_imgHandle = transform.Find ("imgHandle").GetComponent<Image> ();		

		SetChildManually ();
	}
	private void SetChildManually() {	
	}

	public override void Initialize (Dictionary<string, object> options)	{
		if (options.ContainsKey ("stageNum")) {
			_stageNum = (int)options ["stageNum"];
		}
		if (options.ContainsKey ("targetPos")) {
			_targetPos = (Vector3)options ["targetPos"];
		}
		if (options.ContainsKey ("exit")) {
			_exitCallback = options ["exit"] as Consts.LambdaFunc;
		}

		SetChild ();

		CameraControlButton cameraCon = GameObject.Find ("btnCameraControl").GetComponent<CameraControlButton> ();
		CameraTraking cameraTraking = GameObject.Find ("MainCamera").GetComponent<CameraTraking> ();
		GameObject mainCameraTarget = GameObject.Find ("MainCameraTarget");
		Sequence seq = DOTween.Sequence ();

		if (_stageNum == 1) {
			_imgSteeringArrow.gameObject.SetActive (false);
			_imgHandle.gameObject.SetActive (false);		
			_imgSideArrow.transform.localPosition = _targetPos;
			// Between gestures the hand rests 10 units right of and below the target, so each drag
			// starts with a short move onto it.
			_imgHand.transform.localPosition = _targetPos + Vector3.down * 10 + Vector3.right * 10; 
			cameraCon.TutorialCameraCon (Vector3.zero);

			seq.Append (_imgHand.transform.DOLocalMove (_targetPos, 0.5f));
			seq.AppendInterval (0.1f);
			// Each drag passes the hand's offset from the target to the camera control, so at the
			// far left it receives (-150, 0, 0) and the camera follows the gesture.
			seq.Append (_imgHand.transform.DOLocalMove (_targetPos + Vector3.left * 150, 0.5f).OnUpdate (() => {
				cameraCon.TutorialCameraCon (_imgHand.transform.localPosition - _targetPos);
			}));
			seq.Append (_imgHand.transform.DOLocalMove (_targetPos + Vector3.right * 150, 0.5f).OnUpdate (() => {
				cameraCon.TutorialCameraCon (_imgHand.transform.localPosition - _targetPos); 
			}));
			seq.Append (_imgHand.transform.DOLocalMove (_targetPos, 0.5f).OnUpdate (() => {
				cameraCon.TutorialCameraCon (_imgHand.transform.localPosition - _targetPos); 
			}));
			seq.Append (_imgHand.transform.DOLocalMove (_targetPos + Vector3.down * 10 + Vector3.right * 10, 0.5f));
			seq.AppendInterval (0.1f);
			// A zero-length rotate turns the side arrow 90 degrees at once before the vertical
			// drags.
			seq.Append( _imgSideArrow.transform.DOLocalRotate(new Vector3(0,0,90), 0f));			
			seq.Append( _imgHand.transform.DOLocalMove(_targetPos, 0.5f));
			seq.AppendInterval (0.1f);
			seq.Append (_imgHand.transform.DOLocalMove (_targetPos + Vector3.up * 150, 0.5f).OnUpdate (() => {
				cameraCon.TutorialCameraCon (_imgHand.transform.localPosition - _targetPos); 
			}));
			seq.Append (_imgHand.transform.DOLocalMove (_targetPos + Vector3.down * 150, 0.5f).OnUpdate (() => {
				cameraCon.TutorialCameraCon (_imgHand.transform.localPosition - _targetPos);
			}));
			seq.Append (_imgHand.transform.DOLocalMove (_targetPos, 0.5f).OnUpdate (() => {
				cameraCon.TutorialCameraCon (_imgHand.transform.localPosition - _targetPos); 
			}));
			seq.Append (_imgHand.transform.DOLocalMove (_targetPos + Vector3.down * 10 + Vector3.right * 10, 0.5f));
			seq.AppendInterval (0.1f);

			// SetUpdate(true) runs the sequence independent of Time.timeScale, and each sequence
			// update copies the camera target's pose onto the main camera; the stage 1 sequence
			// lasts 5.4 seconds.
			seq.SetUpdate(true).OnUpdate(() => {				
				cameraTraking.transform.position = mainCameraTarget.transform.position;
				cameraTraking.transform.rotation = mainCameraTarget.transform.rotation;
			}).OnComplete (() => {
				MonoSingleton<UIManager>.Instance.Hide(GetViewName(), false);					
				_exitCallback();
			});
		}

		if (_stageNum == 2) {
			MonoSingleton<UIManager>.Instance.Hide(GetViewName(), false);					
			_exitCallback();
		}

		if (_stageNum == 3) {			
			_imgSideArrow.gameObject.SetActive (false);	
			_imgHandle.transform.localPosition = _targetPos;				
			_imgSteeringArrow.transform.localPosition = _targetPos + Vector3.up * 100;
			_imgHand.transform.localPosition = _targetPos;
		
			// The hand sweeps an arc of radius 160 above the target from 150 to 30 degrees,
			// starting near (-139, 80) and ending near (139, 80) relative to the target.
			float angle = 150.0f * Mathf.PI / 180;
			cameraTraking.transform.position = mainCameraTarget.transform.position;
			cameraTraking.transform.rotation = mainCameraTarget.transform.rotation;			
			seq.Append( DOTween.To (() => angle, x => angle = x, 30.0f * Mathf.PI / 180, 0.8f).SetEase (Ease.Linear).SetEase (Ease.InQuad).Play ().OnUpdate(()=>{
				_imgHand.transform.localPosition = _targetPos + (new Vector3 (Mathf.Cos(angle), Mathf.Sin (angle)) * 160);
				cameraTraking.transform.position = mainCameraTarget.transform.position;
				cameraTraking.transform.rotation = mainCameraTarget.transform.rotation;
			}));
			// AppendInterval returns the sequence, so SetLoops(2) and OnComplete apply to all of
			// it: the 0.8 second arc plus 0.3 second pause plays twice, 2.2 seconds, before
			// closing.
			seq.AppendInterval (0.3f).SetLoops(2).SetUpdate(true).OnComplete (() => {
				MonoSingleton<UIManager>.Instance.Hide(GetViewName(), false);					
				_exitCallback();
			});
		}

		if (_stageNum == 4) {
			MonoSingleton<UIManager>.Instance.Hide(GetViewName(), false);					
			_exitCallback();
		}

	}
	/// <summary>
	/// Empty, so the back key does not close the tutorial.
	/// </summary>
	public override void BackKeyAction() {		
	}

}
