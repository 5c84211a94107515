/*
 * The stage list: one Prefabs/UI/ScrollItem page per scrollItemCount stages, side by side and
 * named ScrollItem<page>, each told its page. MainView clears the pages before calling Refresh
 * again.
 */
using UnityEngine;

public class ScrollList : MonoBehaviour {
	void Start () {
		Refresh ();
	}

	public void Refresh () {
		int stageCount = MonoSingleton<MainManager>.Instance.GetStageCount ();
		int pageCount = (stageCount + Consts.MetaInfo.scrollItemCount - 1) / Consts.MetaInfo.scrollItemCount;
		float pageWidth = GetComponent<RectTransform> ().sizeDelta.x;
		GameObject prefab = MonoSingleton<ResourceManager>.Instance.Load<GameObject> ("Prefabs/UI/ScrollItem", true);

		for (int i = 0; i < pageCount; i++) {
			GameObject item = Instantiate (prefab, transform);
			item.name = "ScrollItem" + i;
			item.transform.localPosition = new Vector3 (i * pageWidth, 0f, 0f);
			item.GetComponent<ScrollItem> ().SetData (i);
		}
	}
}
