/*
 * Runs a shop popup with two tabs, one selling gold through in-app purchases and one selling an
 * item for gold. Initialize calls SetChild, which looks up child objects by fixed names and wires
 * all button and toggle listeners, then applies the tab and exit-callback options and calls
 * Refresh to show the panel of whichever toggle is on. Each click handler first returns unless
 * this popup is the top view and lockButton is clear, and each handled click ends in Refresh so
 * the gold label and item count stay current.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopPopup : ViewBase {
	protected Image _imgBg;
	protected Image _imgPopup;
	protected Image _imgTitle;
	protected Button _btnClose;
	protected Image _imgGold;	
	protected Text _lblGold;
	protected ToggleGroup _togglePanel;
	protected Toggle _toggle1;
	protected Toggle _toggle2;
	protected GridLayoutGroup _goldPanel;
	protected List<Button> _btnGold;
	protected GridLayoutGroup _itemPanel;
	protected Button _btnItem1;
	protected Text _lblItemText;
	protected Text _lblItemCount;
	/// <summary>
	/// Starts as an empty lambda so closing without an exit option still has something to invoke.
	/// </summary>
	protected Consts.LambdaFunc _exitCallback = () => {  };

	public static string GetViewName() {
		return "ShopPopup";
	}
	private void Start() {		
	}
	protected override void SetChild() {
		_imgBg = transform.Find ("imgBg").GetComponent<Image> ();
		_imgPopup = transform.Find ("imgPopup").GetComponent<Image> ();
		_imgTitle = _imgPopup.transform.Find ("imgTitle").GetComponent<Image> ();
		_btnClose = _imgPopup.transform.Find ("btnClose").GetComponent<Button> ();
		_imgGold = _imgPopup.transform.Find ("imgGold").GetComponent<Image> ();
		_lblGold = _imgGold.transform.Find ("lblGold").GetComponent<Text> ();
		_togglePanel = _imgPopup.transform.Find ("TogglePanel").GetComponent<ToggleGroup> ();
		_toggle1 = _togglePanel.transform.Find ("Toggle1").GetComponent<Toggle> ();		
		_toggle2 = _togglePanel.transform.Find ("Toggle2").GetComponent<Toggle> ();
		_goldPanel = _imgPopup.transform.Find ("GoldPanel").GetComponent<GridLayoutGroup> ();
		_btnGold = new List<Button> ();
		_btnGold.Add( _goldPanel.transform.Find ("btnGold1").GetComponent<Button> ());
		_btnGold.Add( _goldPanel.transform.Find ("btnGold2").GetComponent<Button> ());
		_btnGold.Add( _goldPanel.transform.Find ("btnGold3").GetComponent<Button> ());
		_btnGold.Add( _goldPanel.transform.Find ("btnGold4").GetComponent<Button> ());
		_btnGold.Add( _goldPanel.transform.Find ("btnGold5").GetComponent<Button> ());
		_btnGold.Add( _goldPanel.transform.Find ("btnGold6").GetComponent<Button> ());		
		_itemPanel = _imgPopup.transform.Find ("ItemPanel").GetComponent<GridLayoutGroup> ();
		_btnItem1 = _itemPanel.transform.Find ("btnItem1").GetComponent<Button> ();
		_lblItemText = _btnItem1.transform.Find ("lblItemText").GetComponent<Text>();
		_lblItemCount = _btnItem1.transform.Find ("lblItemCount").GetComponent<Text>();

		_btnClose.onClick.RemoveAllListeners ();
		_btnClose.onClick.AddListener (() => {			
			OnClickClose(_btnClose.gameObject);
		});

		// The loop count matches the six buttons added above; the index copy gives each listener
		// its own purchase slot instead of the shared loop variable.
		for (int i = 0; i < 6; i++) {
			int index = i;
			_btnGold[index].onClick.RemoveAllListeners ();
			_btnGold[index].onClick.AddListener (() => {
				OnClickGold(_btnGold[index].gameObject, index);
			});
		}	

		_btnItem1.onClick.RemoveAllListeners ();
		_btnItem1.onClick.AddListener (() => {			
			OnClickItem1(_btnItem1.gameObject);
		});

		SetChildManually ();
	}
	private void SetChildManually() {
		_toggle1.onValueChanged.RemoveAllListeners ();
		// onValueChanged fires both for the toggle turning on and the one turning off;
		// OnClickToggle drops the off call, so a tab switch refreshes once.
		_toggle1.onValueChanged.AddListener ( (bool i)=> {
			OnClickToggle(_toggle1.gameObject);
		});
		_toggle2.onValueChanged.RemoveAllListeners ();
		_toggle2.onValueChanged.AddListener ( (bool i)=> {
			OnClickToggle(_toggle2.gameObject);
		});

		for (int i = 0; i < 6; i++) {			
			// InAppPriceList needs at least six entries, one label per gold button in the same
			// order.
			_btnGold[i].transform.GetChild(0).GetComponent<Text> ().text = MonoSingleton<MainManager>.Instance.InAppPriceList[i];
		}

	}

	public override void Initialize (Dictionary<string, object> options)	{
		// SetChild runs first so the toggles exist and have listeners before the options change
		// them; setting isOn here can therefore run OnClickToggle.
		SetChild ();
		if (options.ContainsKey ("isGold")) {
			_toggle1.isOn = (bool)options ["isGold"];		
		}
		if (options.ContainsKey ("isItem")) {
			_toggle2.isOn = (bool)options ["isItem"];		
		}
		if (options.ContainsKey ("exit")) {
			_exitCallback = options ["exit"] as Consts.LambdaFunc;
		}

		Refresh ();
	}	
	/// <summary>
	/// Hides first and then runs the exit callback, the opposite order to OnClickClose.
	/// </summary>
	public override void BackKeyAction() {
		MonoSingleton<UIManager>.Instance.Hide(GetViewName(), false);
		// 사운드 실행
		Utils.PlayClickSound("Sounds/SFX/Sn6");
		_exitCallback ();
	}

	public void Refresh() {
		_lblGold.text = MonoSingleton<MainManager>.Instance.GetUserGold ().ToString ();
		// Both panels are hidden and then reopened per toggle, so a panel whose toggle is off
		// never stays visible from an earlier tab.
		_goldPanel.gameObject.SetActive (false);
		_itemPanel.gameObject.SetActive (false);

		if (_toggle1.isOn) {
			_goldPanel.gameObject.SetActive (true);
		}
		if (_toggle2.isOn) {
			_itemPanel.gameObject.SetActive (true);
			_lblItemText.text = MonoSingleton<TextManager>.Instance.GetText (TextList.ITEM_INFO) + "\n" +
				                MonoSingleton<TextManager>.Instance.GetText (TextList.ITEM_INFO2);
			_lblItemCount.text = MonoSingleton<TextManager>.Instance.GetText (TextList.ITEM_COUNT) + " : " + 
				                 MonoSingleton<MainManager>.Instance.GetItem ((int)Consts.ItemType.TILE_FAST).ToString ();
		}
	}

	protected void OnClickToggle(GameObject go) {
		if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton)
			return;
		if (!go.GetComponent<Toggle> ().isOn)
			return;

		Utils.PlayClickAction (go.transform);
		Utils.PlayClickSound("Sounds/SFX/Sn5");
		Refresh();
	}
	protected void OnClickClose(GameObject go) {
		if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton)
			return;
		Utils.PlayClickAction (go.transform);
		// 사운드 실행
		Utils.PlayClickSound ("Sounds/SFX/Sn6");
		_exitCallback();
		MonoSingleton<UIManager>.Instance.Hide(GetViewName(), false);
		Debug.Log("OnClickClose");
	}
	protected void OnClickGold(GameObject go, int index) {
		if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton)
			return;

		Utils.PlayClickAction (go.transform);
		Utils.PlayClickSound("Sounds/SFX/Sn5");
		// The purchase index is the button position 0 to 5, matching the price label order set in
		// SetChildManually.
		MonoSingleton<AdaptManager> .Instance.SendInappPurchase(index);
		Refresh();
		Debug.Log("OnClickGold, " + index);
	}

	protected void OnClickItem1(GameObject go) {
		if (!MonoSingleton<UIManager>.Instance.IsTopView(GetViewName()) || lockButton)
			return;
		
		Utils.PlayClickAction (_btnItem1.transform);
		Utils.PlayClickSound("Sounds/SFX/Sn5");			
			
		// When BuyItem returns false the gold tab is selected to send the player to buy gold; that
		// toggle change also runs OnClickToggle before the Refresh below.
		if( !MonoSingleton<MainManager>.Instance.BuyItem((int)Consts.ItemType.TILE_FAST)) {
			_toggle1.isOn = true;
		}
		Refresh();
		Debug.Log("OnClickItem1");
	}
}
