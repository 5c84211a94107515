/*
 * Plays a three-step countdown on three child images, then hides itself and runs the exit
 * callback. Initialize stores the callback, finds the images and builds one sequence: each image
 * starts invisible at double scale, fades in while bouncing to normal size, holds, then fades out
 * while growing to triple size. Each step takes 0.4 + 0.4 + 0.2 = 1 s, so the whole countdown
 * takes 3 s. SetUpdate(true) runs it on unscaled time, so a zero timeScale does not stall it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MultiStartPopup : ViewBase
{
    protected Image _imgBg;

	protected List<Image> _imgCount;
	protected Consts.LambdaFunc _exitCallback;

	public static string GetViewName() {
		return "MultiStartPopup";
	}

	void Start () {
	}

	protected override void SetChild() {
        _imgBg = transform.Find("imgBg").GetComponent<Image>();
		_imgCount = new List<Image>();
		_imgCount.Add(transform.Find("imgCount1").GetComponent<Image>());
		_imgCount.Add(transform.Find("imgCount2").GetComponent<Image>());
		_imgCount.Add(transform.Find("imgCount3").GetComponent<Image>());

        SetChildManually();
    }

	private void SetChildManually() {

	}

    public override void Initialize(Dictionary<string, object> options) {
		if (options.ContainsKey("exit")) {
			_exitCallback = options["exit"] as Consts.LambdaFunc;
		}

		SetChild();

		Sequence seq = DOTween.Sequence();
		for (int i=0; i<3; i++) {
			_imgCount[i].gameObject.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
			_imgCount[i].transform.localScale = Vector3.one * 2f;
			// The branches differ only in the sound played when the fade-in completes: Sn16 for
			// the first two images and Sn17 for the last.
			if (i == 0 || i == 1) {
				seq.Append(DOTween.Sequence().Join(_imgCount[i].DOFade(1f, 0.2f).OnComplete(() => { MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn16"); } )).Join(_imgCount[i].transform.DOScale(1f, 0.4f).SetEase(Ease.OutBounce)));
			}
			else if (i == 2) {
				seq.Append(DOTween.Sequence().Join(_imgCount[i].DOFade(1f, 0.2f).OnComplete(() => { MonoSingleton<AudioManager>.Instance.PlaySFX("Sounds/SFX/Sn17"); } )).Join(_imgCount[i].transform.DOScale(1f, 0.4f).SetEase(Ease.OutBounce)));
			}
			seq.AppendInterval(0.4f);
			seq.Append(DOTween.Sequence().Join(_imgCount[i].DOFade(0f, 0.2f)).Join(_imgCount[i].transform.DOScale(3f, 0.2f)));
		}
		seq.SetUpdate(true).SetEase(Ease.Linear).Play().OnComplete(() => {
			MonoSingleton<UIManager>.Instance.Hide(GetViewName(), false);
			_exitCallback();
		});
	}

	/// <summary>
	/// Left empty so the back key cannot interrupt the countdown.
	/// </summary>
	public override void BackKeyAction() {

	}
}
