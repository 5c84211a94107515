/*
 * Connects the Unity game with the current Android activity in both directions. Outgoing requests
 * all go through the send overloads, which call the Java method "send" on the activity with an
 * integer request code plus either three ints, a byte array or a string. Incoming messages arrive
 * as strings through four string entry points, which split on '|', parse the leading type code and
 * pass typed data to Receive. Receive switches on that code, updates shared state on MainManager,
 * saves it where needed and refreshes whichever views UIManager reports. Some cases reply to the
 * Java side through send, such as the map index, rematch start and game exit.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class AdaptManager : MonoSingleton<AdaptManager> {	
	/// <summary>
	/// Java handles are created lazily by the properties below and then cached, so nothing touches
	/// Java until the first send.
	/// </summary>
	AndroidJavaClass _jc = null;
	AndroidJavaObject _jo = null;
	
    /// <summary>
    /// The first access builds the UnityPlayer class wrapper, and later accesses reuse the cached
    /// one.
    /// </summary>
    AndroidJavaClass jc {		
		get {
			if(_jc == null) {
				_jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			}
			return _jc;
		}
	}

    /// <summary>
    /// Reads the static currentActivity field once and caches it, and every outgoing call is made
    /// on this object.
    /// </summary>
    AndroidJavaObject jo {
		get {
			if(_jo == null) {
				 _jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			}
			return _jo;
		}
	}

    /// <summary>
    /// The shorter int overloads pad missing numbers with 0, so the Java side always gets the
    /// four-int form; for example send(LOGIN) becomes send(LOGIN, 0, 0, 0).
    /// </summary>
    public void send(Consts.SENDTYPE type) {
        send(type, 0, 0, 0);
    }
    public void send(Consts.SENDTYPE type, int number1) {
        send(type, number1, 0, 0);
    }
    public void send(Consts.SENDTYPE type, int number1, int number2) {
		send(type, number1, number2, 0);
    }
	/// <summary>
	/// The enum is cast to its int code, and the Java overload of "send" is chosen by the argument
	/// types passed here.
	/// </summary>
	public void send(Consts.SENDTYPE type, int number1, int number2, int number3) {
		jo.Call("send", (int)type, number1, number2, number3);
    }
    /// <summary>
    /// The byte[] and string variants call the same Java method name, but with two arguments
    /// instead of four.
    /// </summary>
    public void send(Consts.SENDTYPE type, byte[] data) {	
		jo.Call("send", (int)type, data);
    }
	public void send(Consts.SENDTYPE type, string data) {	
		jo.Call("send", (int)type, data);
	}

	public void SendUUID() {
		send(Consts.SENDTYPE.UUID, MainManager.Instance.uuid);
	}
	public void SendAppName() {
		send(Consts.SENDTYPE.APPNAME);
	}
	public void SendAppVersion() {
        send(Consts.SENDTYPE.APPVERSION);
	}

	public void SendSignIn() {
		send(Consts.SENDTYPE.LOGIN);
	}
	public void SendSignOut() {
		send(Consts.SENDTYPE.LOGOUT);
	}
	public void SendAchivements() {
		send(Consts.SENDTYPE.ACHIEVEMENTS_VIEW);
	}
	public void SendLeaderboards() {
		send(Consts.SENDTYPE.LEADERBOARD_VIEW);
	}
	public void SendReward() {
		send(Consts.SENDTYPE.REWARD);
	}
	public void SendYoutube() {
		send(Consts.SENDTYPE.YOUTUBE_LINK);
	}
	public void SendFacebook() {
		send(Consts.SENDTYPE.FACEBOOK_LINK);
	}
	public void SendHelp() {
		send(Consts.SENDTYPE.HELP);
	}
	public void SendReview(string appName) {
		send(Consts.SENDTYPE.REVIEW, appName);
	}
	public void SendShare() {
		send(Consts.SENDTYPE.SHARE_LINK);
	}
	public void SendMoreGame() {
		send(Consts.SENDTYPE.MOREGAMES);
	}

	/// <summary>
	/// The leaderboard id goes as number1 and the score as number2, with number3 left at 0; for
	/// example type 2 and count 150 become send(LEADERBOARD_RECODE, 2, 150, 0).
	/// </summary>
	public void SendLeaderboardRecode(Consts.LEADERBOARD type, int count) {
		send(Consts.SENDTYPE.LEADERBOARD_RECODE, (int)type, count);
	}

	public void SendAchievementRecode(Consts.ACHIEVEMENT type, int count) {
		send(Consts.SENDTYPE.ACHIEVEMENTS_RECODE, (int)type, count);
	}
	public void SendShowMidAd() {
		send(Consts.SENDTYPE.SHOWMIDAD);
	}
	public void SendHideMidAd() {
		send(Consts.SENDTYPE.HIDEMIDAD);
	}
	public void SendShowBarAd() {
		send(Consts.SENDTYPE.SHOWAD);
	}
	public void SendHideBarAd() {
		send(Consts.SENDTYPE.HIDEAD);
	}
	public void SendFullAd() {
		send(Consts.SENDTYPE.FULLAD);
	}
	public void SendRewardAd() {
		send(Consts.SENDTYPE.REWARDAD);
	}

	public void SendMultiplay() {
		send(Consts.SENDTYPE.GAME_MULTIGAME);
	}
	/// <summary>
	/// Replies with the current multiplayer stage; Receive calls this when the Java side sends a
	/// GAME_MAPINDEX request.
	/// </summary>
	public void SendMultiplay_MapIndex() {
		int stage = MainManager.Instance.GetMultiStage();
		send(Consts.SENDTYPE.GAME_MAPINDEX, stage);
	}
	public void SendGameCrossData(string data) {
		send(Consts.SENDTYPE.GAME_CROSSDATA, data);
	}
	public void SendGameRematch() {
		send(Consts.SENDTYPE.GAME_REMATCH);
	}
	public void SendGameExit() {
		send(Consts.SENDTYPE.GAME_EXIT);
	}
	public void SendGameStartRematch() {
		send(Consts.SENDTYPE.GAME_START_REMATCH);
	}

	public void SendInappPurchase(int index) {
		send(Consts.SENDTYPE.INAPP_PURCHASE, index);
	}

	/// <summary>
	/// ReadUserInfo reports through the ref flag, but the JSON sent is whatever object it returns,
	/// serialized by JsonUtility.
	/// </summary>
	public void SendGooglePlaySave() {
		var success = false;
		string data = JsonUtility.ToJson (FileManager.Instance.ReadUserInfo (ref success));
		Debug.Log ("CUSTOM sendGooPlaySave : " + data);
		send(Consts.SENDTYPE.SAVEDGAME_SAVE, data);
	}
	
	public void SendToastMessage(string msg) {
		send(Consts.SENDTYPE.TOAST, msg);
	}
	
	public void SendToastQuickMessage(string msg) {
		send(Consts.SENDTYPE.TOAST_QUICK, msg);
	}    
	
	/// <summary>
	/// The payload is only the type code, so int and array data stay empty; int.Parse throws on
	/// non-numeric text and the exception propagates.
	/// </summary>
	public void AdaptReceive(string data) {
        int type = int.Parse(data);

        Receive(type, 0, null, null);
    }

    /// <summary>
    /// The format is "type|number"; for example "9|3" becomes Receive(9, 3, null, null). Fields
    /// past the second are ignored, and fewer than two fields throw IndexOutOfRangeException.
    /// </summary>
    public void AdaptReceiveInt(string receiveData) {
		string[] data = receiveData.Split('|');
        int type = int.Parse(data[0]);		
		int number = int.Parse(data[1]);
        Receive(type, number, null, null);
    }

    /// <summary>
    /// The format is "type|s1|s2|..."; every field after the first becomes strData in order, so
    /// "0|MyApp" gives strData ["MyApp"]. A bare "0" gives an empty array, and any '|' inside a
    /// value splits it into several entries.
    /// </summary>
    public void AdaptReceiveString(string receiveData) {
   		string[] data = receiveData.Split('|');

        int type = int.Parse(data[0]);
        string[] strings = new string[data.Length-1];
		for (int i=1; i<data.Length; i++) {
            strings.SetValue(data[i], i-1);
        }

        Receive(type, 0, strings, null);
    }

    /// <summary>
    /// The format is "type|b1|b2|...", with each byte in decimal; for example "12|1|255" gives type
    /// 12 and bytes {1, 255}. byte.Parse throws on values outside 0-255.
    /// </summary>
    public void AdaptReceiveByteArray(string data) {
		string[] array = data.Split ('|');
        byte[] bytes = new byte[array.Length - 1];  //게임유니티 보낸 바이트배열 사이즈
        for (int i = 0; i < bytes.Length; ++i) {
            bytes[i] = byte.Parse(array[i + 1]);
        }

        Receive(int.Parse(array[0]), 0, null, bytes);
    }
    
    /*!
		\brief 받은 인수를 해석하여 관련된 연산을 실행하는 함수
		\param int type
		처리할 연산을 구분하는 타입
		
		\param int intData
		int형 데이터
		
		\param string strData
		string형 데이터
		
		\param byte[] byteData
		바이트 데이터
		
		\return void
	 */   
	/*
	 type int형에 따른 처리 정리
	 
	 0	 --	 앱이름 전달받기
	 1	 --	 앱버전 전달받기
	 2	 --	 기기 언어 전달받기
	 3	 --	 기기 국가 전달받기
	 4	 --	 인앱결제 가격리스트 전달받기	 
	 
	 5	 --	 로그인 성공
	 6	 --	 로그아웃
	 
	 7	 --	 광고 준비 완료	 
	 8	 --	 광고 보상 체크
	 
	 9	 --	 인앱결제 성공	 
	 
	 10 --	 구글플레이세이브 데이터 전달받기
	 
	 11 --	 리워드
	 
	 */ 
	public void Receive(int type, int intData, string[] strData, byte[] byteData) {		
		
		// String-carrying cases index strData directly, so they need messages routed through
		// AdaptReceiveString; other entry points pass null. Codes with no matching case are
		// ignored.
		switch(type) {	// type에 따른 switch문
		
		case (int)Consts.RECVTYPE.APPNAME:		// 앱이름 전달받기
			MainManager.Instance.appName = strData[0];
			break;
        case (int)Consts.RECVTYPE.APPVERSION:     // 앱버전 전달받기
            MainManager.Instance.appVersion = strData[0];
            break;
        case (int)Consts.RECVTYPE.LANGUAGE:     // 기기 언어 전달받기            
			// The int is cast to the language enum, and the text table is reloaded right away so
			// later GetText calls use it.
			MainManager.Instance.language = (Consts.LANGUAGE) intData;
			TextManager.Instance.ReadTextData(MainManager.Instance.language);			
			break;
		case (int)Consts.RECVTYPE.NATION:     // 기기 국가 전달받기
            MainManager.Instance.nation = strData[0];
            break;
        case (int)Consts.RECVTYPE.INAPPLIST:     // 인앱결제 가격리스트 전달받기            
            // Prices are copied by position, which expects InAppPriceList to have at least as many
            // slots as prices received.
            for(int i = 0; i < strData.Length; ++i) {
				MainManager.Instance.InAppPriceList[i] = strData[i];
			}
            break;
		
		case (int)Consts.RECVTYPE.LOGIN:		// 로그인 성공
			// The flag is set before the achievement and leaderboard checks run. GameCenterPopup
			// is refreshed only when it is the top view, and logout does the same.
			MainManager.Instance.signIn = true;
			MainManager.Instance.CheckAchievement();
			MainManager.Instance.CheckLeaderboard();
			if (UIManager.Instance.IsTopView(GameCenterPopup.GetViewName())) {
				((GameCenterPopup) UIManager.Instance.GetView(GameCenterPopup.GetViewName())).Refresh();
			}
            break;
        case (int)Consts.RECVTYPE.LOGOUT:		        // 로그아웃
			MainManager.Instance.signIn = false;
			if (UIManager.Instance.IsTopView(GameCenterPopup.GetViewName())) {
				((GameCenterPopup) UIManager.Instance.GetView(GameCenterPopup.GetViewName())).Refresh();
			}
            break;
		
		case (int)Consts.RECVTYPE.ADS_READY:		    // 광고 준비 완료
			Debug.Log("AdsReadyReceive");
			// After SetVideoAds(true, 1) is recorded, the main view and the result popup's gold
			// and reward buttons are refreshed, but only if those views exist.
			MainManager.Instance.SetVideoAds(true, 1);
			MainView mView = UIManager.Instance.GetView<MainView>();
			if (mView != null) {
				mView.Refresh();
			}
			GameResultPopup rPopup = UIManager.Instance.GetView<GameResultPopup>();
			if (rPopup != null) {
				rPopup.Refresh_Gold(MainManager.Instance.GetUserGold(), true);
				rPopup.Refresh_RewardBtns();
			}
			break;
		
		case (int)Consts.RECVTYPE.ADS_REWARD:         // 광고 보상 체크
			// Gold is granted, both SetVideoAds slots 0 and 1 are cleared, and user info is
			// written before any view is refreshed.
			MainManager.Instance.AddGold(Consts.MetaInfo.adsVideoGold);
            MainManager.Instance.SetVideoAds(false, 0);
            MainManager.Instance.SetVideoAds(false, 1);
			MainManager.Instance.WriteUserInfo();
			mView = UIManager.Instance.GetView<MainView>();
			if (mView != null) {
				mView.Refresh();
			}
			rPopup = UIManager.Instance.GetView<GameResultPopup>();
			if (rPopup != null) {
				rPopup.Refresh_Gold(MainManager.Instance.GetUserGold(), true);
				rPopup.Refresh_RewardBtns();
			}
			break;
		
		case (int)Consts.RECVTYPE.INAPP_PURCHASE:         // 인앱결제 구매완료
			// intData goes straight to BuyInapp, then the main view and shop popup are refreshed
			// if they are open.
			MainManager.Instance.BuyInapp(intData);
			mView = UIManager.Instance.GetView<MainView>();
			if (mView != null) {
				mView.Refresh();
			}
			ShopPopup sPopup = UIManager.Instance.GetView<ShopPopup>();
			if(sPopup != null) {
				sPopup.Refresh();
			}			
			break;		
		case (int)Consts.RECVTYPE.SAVEDGAME_LOAD:        // 구글플레이세이브 데이터 전달받기
			// An empty payload skips the whole case. Otherwise the remote save replaces the local
			// one only when its saveCount is strictly greater: local 5 and remote 7 writes the
			// remote data to disk, reloads it with InitUserInfo and saves again, while equal
			// counts keep the local data.
			if(strData[0].CompareTo(string.Empty) != 0) {
                Consts.UserInfo serverUserInfo = JsonUtility.FromJson<Consts.UserInfo>(strData[0]);
                if (MainManager.Instance.GetUserInfo().saveCount < serverUserInfo.saveCount) {
                    FileManager.Instance.WriteUserInfo(serverUserInfo);
                    MainManager.Instance.InitUserInfo();
                    MainManager.Instance.WriteUserInfo();
                }
				mView = UIManager.Instance.GetView<MainView>();
				if(mView != null) {
					mView.Refresh();
					mView.Refresh_ItemList();
				}
			}
			break;
		case (int)Consts.RECVTYPE.REWARD:        // 리워드
			// A positive amount adds gold, saves and shows RewardPopup with that amount. Zero or a
			// negative amount shows an OK message popup instead. Both popups refresh the main view
			// when confirmed.
			if(intData > 0) {
				MainManager.Instance.AddGold(intData);
				MainManager.Instance.WriteUserInfo();
				
				Dictionary<string, object> pdata = new Dictionary<string, object>();
				pdata.Add("title", TextManager.Instance.GetText(TextList.REWARD_SUCCESS));
				pdata.Add("gold", intData);
				pdata.Add("ok", 
					new Consts.LambdaFunc(delegate() { 
						MainView mv = UIManager.Instance.GetView<MainView>();
						if(mv != null) {
							mv.Refresh();
						}
					})
				);
				UIManager.Instance.Show<RewardPopup>(pdata);
			} else {
				Dictionary<string, object> mdata = new Dictionary<string, object>();
				mdata.Add("type", MessagePopupType.MP_TYPE_OK);
				mdata.Add("msg", TextManager.Instance.GetText(TextList.REWARD_FAIL2));
                mdata.Add("ads", true);
                mdata.Add("ok",
					new Consts.LambdaFunc(delegate() { 
						MainView mv = UIManager.Instance.GetView<MainView>();
						if(mv != null) {
							mv.Refresh();
						}
					}));
				UIManager.Instance.Show<MessagePopup>(mdata);
			}
			break;
		
		case (int)Consts.RECVTYPE.GAME_MATCHROOMCREATE:        // 멀티플레이 - 노티
			// strData[0] and strData[1] are passed to MultiMatchPopup under the keys nation1 and
			// name1.
			string nation1 = strData[0];
			string name1 = strData[1];	
			Dictionary<string, object> rdata = new Dictionary<string, object>();
			rdata.Add("nation1", nation1);
			rdata.Add("name1", name1);
			UIManager.Instance.Show<MultiMatchPopup>(rdata);
			break;
		
		case (int)Consts.RECVTYPE.GAME_MATCHREADY:        // 멀티플레이 - readyAct
			// The waiting state is applied only if MultiMatchPopup is already open; otherwise the
			// message has no effect.
			Dictionary<string, object> cdata = new Dictionary<string, object>();
            cdata.Add("isWaiting", true);
			MultiMatchPopup mpPopup = UIManager.Instance.GetView<MultiMatchPopup>();
			if(mpPopup != null) {
				mpPopup.Initialize(cdata);
            }
            break;
		
		case (int)Consts.RECVTYPE.GAME_MAPINDEX:        // 멀티플레이 - 맵인덱스 요청
			SendMultiplay_MapIndex();
			break;
		
		case (int)Consts.RECVTYPE.GAME_MATCHSTART:        // 멀티플레이 - matchAct
			// All match flags are reset before reading five strings in order: nation1, name1,
			// nation2, name2 and mapIndex.
			MainManager.Instance.multiPlaying = true;
			MainManager.Instance.multiEnemyDisconnect = false;
			MainManager.Instance.multiEnemyRematch = false;
			MainManager.Instance.multiMyRematch = false;

			nation1 = strData[0];
			name1 = strData[1];
			string nation2 = strData[2];
			string name2 = strData[3];
			int mapIndex = Utils.ToInt(strData[4]);

			Dictionary<string, object> edata = new Dictionary<string, object>();
            edata.Add("nation1", nation1);
            edata.Add("name1", name1);
			edata.Add("nation2", nation2);
			edata.Add("name2", name2);
			edata.Add("mapIndex", mapIndex);

			// If the match popup is open, it receives the data. Otherwise the game scene loads
			// directly, and isRealMulti is false only when mapIndex is -1.
			MultiMatchPopup mmPopup = UIManager.Instance.GetView<MultiMatchPopup>();
			if(mmPopup != null) {
				mmPopup.Initialize(edata);
			} else {
				edata.Add("isRealMulti", (mapIndex != -1));
				SceneLoader.Instance.SceneLoad(GameScene.GetScenePath(), mapIndex, GameMode.GM_MULTI, false, edata);				
			}
            break;        
		case (int)Consts.RECVTYPE.GAME_CROSSDATA:        // 멀티플레이 - 고스트 데이터 수신
			GameView gView = UIManager.Instance.GetView<GameView>();
			if(gView != null) {
				// The raw string is passed to the game view, and it is dropped if no game view
				// exists.
				gView.RecvGhostData(strData[0]);
			}
			break;
			
		case (int)Consts.RECVTYPE.GAME_REMATCH:        // 멀티플레이 - 리매치 요청받음
			// The rematch starts only once both flags are set; if the local player has not asked
			// yet, only the toast is shown.
			MainManager.Instance.multiEnemyRematch = true;
			MainManager.Instance.multiEnemyDisconnect = false;
			if (MainManager.Instance.multiMyRematch && MainManager.Instance.multiEnemyRematch) {
				AdaptManager.Instance.SendGameStartRematch();
			}			
			AdaptManager.Instance.SendToastMessage(TextManager.Instance.GetText(TextList.MULTI_REMATCH));				
			break;
		
		case (int)Consts.RECVTYPE.GAME_SELFDISCONNECT:        // 멀티플레이 - 연결끊김
			// The toast and exit are sent only during a live match that has not already been
			// marked disconnected. Setting multiEnemyDisconnect below stops repeated disconnect
			// messages from sending them again, while the game view is notified every time.
			if(MainManager.Instance.multiPlaying && !MainManager.Instance.multiEnemyDisconnect) {
				AdaptManager.Instance.SendToastMessage(TextManager.Instance.GetText(TextList.MULTI_CONNECTLOST));
				AdaptManager.Instance.SendGameExit();
			}	
			
			gView = UIManager.Instance.GetView<GameView>();
			if(gView != null) {
				gView.RunGameAction(GameAction.GA_SELFDISCONNECT);
			}
			MainManager.Instance.multiPlaying = false;
			MainManager.Instance.multiEnemyRematch = false;
			MainManager.Instance.multiEnemyDisconnect = true;

			if (UIManager.Instance.IsTopView(MultiMatchPopup.GetViewName())) {
				UIManager.Instance.Hide(MultiMatchPopup.GetViewName());
			}

			if (UIManager.Instance.IsTopView(GameResultPopup.GetViewName())) {
				UIManager.Instance.GetView<GameResultPopup>().Refresh_Multi();
			}
			break;
		
		case (int)Consts.RECVTYPE.GAME_ENEMYDISCONNECT:        // 멀티플레이 - 상대의 연결종료(나가기)
			// This follows the same sequence as the self-disconnect case, but with the left-room
			// toast and the enemy-disconnect game action.
			if(MainManager.Instance.multiPlaying && !MainManager.Instance.multiEnemyDisconnect) {
				AdaptManager.Instance.SendToastMessage(TextManager.Instance.GetText(TextList.MULTI_LEFTROOM));
				AdaptManager.Instance.SendGameExit();
			}			

			gView = UIManager.Instance.GetView<GameView>();
			if(gView != null) {
				gView.RunGameAction(GameAction.GA_ENEMYDISCONNECT);
			}
			MainManager.Instance.multiPlaying = false;
			MainManager.Instance.multiEnemyRematch = false;
			MainManager.Instance.multiEnemyDisconnect = true;
			
			if (UIManager.Instance.IsTopView(MultiMatchPopup.GetViewName())) {
				UIManager.Instance.Hide(MultiMatchPopup.GetViewName());
			}

			if (UIManager.Instance.IsTopView(GameResultPopup.GetViewName())) {
				UIManager.Instance.GetView<GameResultPopup>().Refresh_Multi();
			}
			break;

		case (int)Consts.RECVTYPE.IOS_SOUND:        // 볼륨 On/Off
			// A value of 0 mutes the BGM. Any other value restores the volume to 1 or 0, depending
			// on the user's BGM setting from GetAudioBgm.
			if(intData == 0) {
				AudioManager.Instance.SetVolumeBGM(0);
			} else {
				AudioManager.Instance.SetVolumeBGM(MainManager.Instance.GetAudioBgm() ? 1 : 0);
			}
			break;
		}
    }
	
}
