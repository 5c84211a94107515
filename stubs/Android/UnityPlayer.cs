/*
 * Stand-in for the phone's Java side: the player class and the game's activity that AdaptManager
 * reaches through AndroidJavaClass("com.unity3d.player.UnityPlayer").currentActivity. The activity
 * answers as the device would, through UnitySendMessage("AdaptManager", ...), which the engine
 * delivers one frame later. Links, toasts, leaderboards and achievements are printed as what the
 * phone would show. Billing answers unpaid: a purchase never completes. Asking for a multiplayer
 * game answers with the searching notice only; no opponent ever joins.
 * Settings: DEVICE_LANGUAGE (a Consts.LANGUAGE number), DEVICE_NATION, MORE_CDN_URL.
 */
using System;
using UnityEngine;

namespace com.unity3d.player
{
	public class UnityPlayer
	{
		static UnityPlayerActivity _currentActivity;

		public static UnityPlayerActivity currentActivity
		{
			get { return _currentActivity ??= new UnityPlayerActivity(); }
		}

		static UnityPlayer()
		{
			Engine.ResetHooks += () => _currentActivity = null;
		}

		public static void UnitySendMessage(string objectName, string method, string message)
		{
			Engine.UnitySendMessage(objectName, method, message);
		}
	}

	public class UnityPlayerActivity
	{
		const string Receiver = "AdaptManager";
		const string AppName = "Parking";
		const string StoreAppId = "com.example.parking";

		// The SENDTYPE numbers of the game's messages that the device answers or shows.
		enum Message
		{
			APPNAME = 1, APPVERSION, LOGIN, LOGOUT, INAPP_PURCHASE, REWARD, LEADERBOARD_VIEW, ACHIEVEMENTS_VIEW,
			LEADERBOARD_RECODE, ACHIEVEMENTS_RECODE, SAVEDGAME_SAVE, REWARDAD = 17, FACEBOOK_LINK, YOUTUBE_LINK,
			SHARE_LINK, TOAST, TOAST_QUICK, REVIEW, MOREGAMES, HELP, GAME_MULTIGAME
		}

		string _lastSave = string.Empty;

		/// <summary>
		/// The device's own news when the game first reaches it: language, nation, store prices,
		/// ads ready and, with a more-games service, its setup.
		/// </summary>
		public UnityPlayerActivity()
		{
			string language = Environment.GetEnvironmentVariable("DEVICE_LANGUAGE");
			if (!string.IsNullOrEmpty(language))
				Answer("AdaptReceiveInt", "2|" + language);
			string nation = Environment.GetEnvironmentVariable("DEVICE_NATION");
			if (!string.IsNullOrEmpty(nation))
				Answer("AdaptReceiveString", "3|" + nation);
			Answer("AdaptReceiveString", "4|$0.99|$1.99|$4.99|$9.99|$19.99|$49.99");
			Answer("AdaptReceive", "7");
			string moreUrl = Environment.GetEnvironmentVariable("MORE_CDN_URL");
			if (!string.IsNullOrEmpty(moreUrl))
				UnityPlayer.UnitySendMessage("MoreManager", "NativeMoreSet",
					"AOS_PACKAGE|png|" + (string.IsNullOrEmpty(nation) ? "none" : nation) + "|" + StoreAppId + "|" + moreUrl + "|0|0");
		}

		public void send(int type, int number1, int number2, int number3)
		{
			switch ((Message)type)
			{
				case Message.APPNAME:
					Answer("AdaptReceiveString", "0|" + AppName);
					break;
				case Message.APPVERSION:
					Answer("AdaptReceiveString", "1|" + Application.version);
					break;
				case Message.LOGIN:
					Answer("AdaptReceive", "5");
					Answer("AdaptReceiveString", "10|" + _lastSave);
					break;
				case Message.LOGOUT:
					Answer("AdaptReceive", "6");
					break;
				case Message.INAPP_PURCHASE:
					Show("store: purchase of product " + number1 + " not completed");
					break;
				case Message.REWARDAD:
					Answer("AdaptReceive", "8");
					break;
				case Message.LEADERBOARD_RECODE:
				case Message.ACHIEVEMENTS_RECODE:
					Show((Message)type + " " + number1 + ": " + number2);
					break;
				case Message.REWARD:
				case Message.LEADERBOARD_VIEW:
				case Message.ACHIEVEMENTS_VIEW:
				case Message.FACEBOOK_LINK:
				case Message.YOUTUBE_LINK:
				case Message.SHARE_LINK:
				case Message.MOREGAMES:
				case Message.HELP:
					Show((Message)type + "");
					break;
				case Message.GAME_MULTIGAME:
					// The player's own nation and name; no name is known here, so the game shows its own.
					string nation = Environment.GetEnvironmentVariable("DEVICE_NATION") ?? string.Empty;
					Answer("AdaptReceiveString", "12|" + nation.ToLowerInvariant() + "|");
					break;
			}
		}

		public void send(int type, string data)
		{
			switch ((Message)type)
			{
				case Message.SAVEDGAME_SAVE:
					_lastSave = data;
					break;
				case Message.TOAST:
				case Message.TOAST_QUICK:
					Show("toast: " + data);
					break;
				case Message.REVIEW:
					Show("store page: " + data);
					break;
			}
		}

		public void send(int type, byte[] data)
		{
		}

		void Answer(string method, string message)
		{
			UnityPlayer.UnitySendMessage(Receiver, method, message);
		}

		static void Show(string text)
		{
			Console.WriteLine("[phone] " + text);
		}
	}
}
