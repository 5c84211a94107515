/*
 * Shows one page of stage buttons in the stage-select scroll list and starts a stage when one is
 * pressed. SetData maps the page number to stage indices and sets each child button's visibility,
 * lock state, sprite and number; OnClick uses the same mapping with the page number current at
 * click time and loads the game scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollItem : MonoBehaviour {	
	private int _index = -1;
	void Start () {
		for (int i = 0; i < Consts.MetaInfo.scrollItemCount; i++) {
			// The copy gives each listener its own button number; a for loop variable is shared by
			// all iterations, so capturing i would make every button report scrollItemCount.
			int index = i;	
			Button btn = base.transform.GetChild (i).GetComponent<Button> ();
			btn.onClick.RemoveAllListeners ();
			btn.onClick.AddListener (() => {
				OnClick (btn.gameObject, index);
			});			
		}
	}
	void Update () {		
	}
	public void SetData(int index){
		if (_index != index) {
			_index = index;
		}
		if (_index != -1) {
			for (int i = 0; i < Consts.MetaInfo.scrollItemCount; i++) {
				Image img = base.transform.GetChild (i).GetComponent<Image> ();
				Consts.UserInfo info = MonoSingleton<MainManager>.Instance.GetUserInfo ();

				int stageIndex = _index * Consts.MetaInfo.scrollItemCount + i;
				if (stageIndex >= MonoSingleton<MainManager>.Instance.GetStageCount ()) {
					img.gameObject.SetActive (false);
				} else {
					img.gameObject.SetActive (true);
					// Stages before starList.Count are cleared, the one equal to it is next to
					// play, and later ones are locked; with three cleared stages, index 3 shows
					// stage_unlock and index 4 shows stage_lock.
					if (stageIndex > info.starList.Count) {
						img.gameObject.GetComponent<Button> ().interactable = false;

						if (Consts.MetaInfo.debugStageOpen) {
						img.gameObject.GetComponent<Button> ().interactable = true;

						}
						img.sprite = Resources.Load<Sprite> ("Sprites/00_main/stage_lock");
					} else {
						img.gameObject.GetComponent<Button> ().interactable = true;

						if (stageIndex == info.starList.Count) {
							img.sprite = Resources.Load<Sprite> ("Sprites/00_main/stage_unlock");
						} else {					
							// A star count of 3 picks the stage_clear2 sprite.
							img.sprite = Resources.Load<Sprite> ("Sprites/00_main/stage_clear" + (info.starList [stageIndex] - 1));
						}
					}

					Text lb = img.transform.GetChild (0).GetComponent<Text> ();
					lb.text = (stageIndex + 1).ToString ();
				}
			}
		}
	}
	public int GetIndex(){
		return _index;
	}

	protected void OnClick(GameObject go, int btnIndex){
		int stageIndex = _index * Consts.MetaInfo.scrollItemCount + btnIndex;
		Debug.Log (stageIndex + 1);
		if (Consts.MetaInfo.debugRecord) {
			MonoSingleton<SceneLoader>.Instance.SceneLoad (GameScene.GetScenePath (), stageIndex+1, GameMode.GM_MULTI, false, null);
		} else {
			MonoSingleton<SceneLoader>.Instance.SceneLoad (GameScene.GetScenePath (), stageIndex+1, GameMode.GM_STAGE, false, null);
		}
	}
}
