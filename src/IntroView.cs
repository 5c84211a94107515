/*
 * Plays the intro splash. Initialize resolves the background and icon images, then a DOTween
 * sequence waits, darkens the background while fading out the icon, and finally calls IntroEnd.
 * IntroEnd picks the next scene from agreement, GDPR and first-run state held by other managers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class IntroView : ViewBase
{
	protected Image _imgBg;
	protected Image _imgIcon;

	public IntroView()
	{
	}

	public static string GetViewName()
	{
			return "IntroView";
	}

	private void Start ()
	{
	}
		
	protected override void SetChild()
	{
		_imgBg = transform.Find("imgBg").GetComponent<Image>();
		_imgIcon = _imgBg.transform.Find("imgIcon").GetComponent<Image>();

		SetChildManually();
	}

	private void SetChildManually()
	{
	}

	public override void Initialize(Dictionary<string, object> options)
	{
		SetChild();


		// Join aligns the icon fade with the color tween, so both 0.5-second tweens run together
		// after the 3-second wait, and IntroEnd fires about 3.5 seconds after Initialize.
		Sequence seq = DOTween.Sequence();
		seq.AppendInterval(3f);
		seq.Append(_imgBg.DOColor( Color.black, 0.5f ));
		seq.Join(_imgIcon.DOFade(0f,0.5f ));
		seq.OnComplete(() =>
		{
				IntroEnd();
		});

	}

	public override void BackKeyAction()
	{
	}

	public void IntroEnd()
	{
		// The checks run in priority order: Korean-language users who have not agreed go to the
		// agreement scene, then pending GDPR checks or popups, and only after those the main or
		// more scene.
		if (!MonoSingleton<MainManager>.Instance.GetAgreeKr() && MonoSingleton<MainManager>.Instance.language == Consts.LANGUAGE.KO)
		{
			MonoSingleton<SceneLoader>.Instance.SceneLoad("VelrovoUtil/AgreeScene/AgreeScene", 0, GameMode.GM_STAGE, false, null);
		}
		else if (GdprManager.Instance.isGdprIpChecking || GdprManager.Instance.isGdprPopOn)
		{
			MonoSingleton<SceneLoader>.Instance.SceneLoad("VelrovoUtil/GdprManager/GdprScene", 0, GameMode.GM_STAGE, false, null);
		}
		else
		{
			//Popup, loading 진입
			bool isFirstTime = MonoSingleton<MainManager>.Instance.isFirstTime;
			bool needMore = MoreManager.Instance.isMoreViewOk();
			if(isFirstTime || !needMore)
			{
				MonoSingleton<SceneLoader>.Instance.SceneLoad(MainScene.GetScenePath(), 0, GameMode.GM_STAGE, false, null);
			}
			else
			{
				MonoSingleton<SceneLoader>.Instance.SceneLoad("VelrovoUtil/MoreManager/MoreScene", 0, GameMode.GM_STAGE, false, null);
			}
		}
	}
}
