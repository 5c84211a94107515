/*
 * Shows a loading overlay with two tire images spinning clockwise at 180 degrees per second in
 * endless incremental loops, unaffected by Time.timeScale. On Start it replaces the text of labels
 * containing "loading", matched case-insensitively, with a fixed string.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LoadingPopup : ViewBase {
	protected Image									_imgBg;
	protected Image									_imgTire1;
	protected Image									_imgTire2;

	public LoadingPopup() {}

	///////////////////////////////////////////////////////////////////////////

	// Scene이 바뀌면 모두 제거됨.
	public static string GetViewName() {
		return "LoadingPopup";
	}

	///////////////////////////////////////////////////////////////////////////

	void Start() {
		DeepFindChild(transform, "loading", "载入中...");
	}

	///////////////////////////////////////////////////////////////////////////
	// 자식(GameData, UI)

	protected override void SetChild() {
		_imgBg = transform.Find("imgBg").GetComponent<Image>();
		_imgTire1 = transform.Find("imgTire1").GetComponent<Image>();
		_imgTire2 = transform.Find("imgTire2").GetComponent<Image>();

		SetChildManually();
	}
	private void SetChildManually() {
		_imgTire1.transform.DORotate(new Vector3(0f, 0f, -180f), 1f).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear).SetUpdate(true);
		_imgTire2.transform.DORotate(new Vector3(0f, 0f, -180f), 1f).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear).SetUpdate(true);
	}

	///////////////////////////////////////////////////////////////////////////
	// 값설정
	
	public override void Initialize(Dictionary<string, object> options) {
		SetChild();
	}

	/// <summary>
	/// Searches depth-first. A break ends only the scan of the current level, so parent levels
	/// still search their later siblings after a match, and the children of a matched Text are not
	/// searched.
	/// </summary>
	private void DeepFindChild(Transform root, string curText, string newText) {
		foreach(Transform child in root) {
			Text text = child.GetComponent<Text>();
			if (text!=null && text.text.ToLower().Contains(curText.ToLower())) {
				text.text = newText;
				break;
			} else {
				DeepFindChild(child, curText, newText);
			}
		}
	}
}
