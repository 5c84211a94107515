/*
 * Two-page data-protection consent popup that reopens on its first page each time it is enabled.
 * Accepting records consent through GdprManager and hides the popup. Declining records the refusal
 * and quits the app. The back key hides the popup without recording anything.
 */
using UnityEngine;

public class GdprPopup : ViewBase
{
	[SerializeField]
	private GameObject _firstPage;

	[SerializeField]
	private GameObject _secondPage;

	public new static string GetViewName()
	{
		return "GdprPopup";
	}

	void OnEnable()
	{
		_firstPage.SetActive(true);
		_secondPage.SetActive(false);
	}

	public void setAgree()
	{
		//수락
		GdprManager.Instance.setAgree();
		// The popup is hidden under the same name that GetViewName returns.
		MonoSingleton<UIManager>.Instance.Hide(GetViewName());
	}

	public void setDisagree()
	{
		//미수락
		GdprManager.Instance.setDisAgree();
		Application.Quit();
	}

	public void viewDetail()
	{
		//상세보기
		GdprManager.Instance.goDetailView();
	}

	public void viewSeconePage()
	{
		_firstPage.SetActive(false);
		_secondPage.SetActive(true);
	}

	public override void BackKeyAction()
	{
		base.BackKeyAction();

		MonoSingleton<UIManager>.Instance.Hide(GetViewName());
	}
}
