/*
 * The game's fixed numbers: stage, challenge and multiplayer rules, prices and rewards, cars and
 * their cinematic camera poses, ads points, language codes and service addresses. Fields are
 * static rather than const because the debug keys change multiGhostIndex and the start may replace
 * gdprIpCheckUrl.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Consts
{
    public class MetaInfo
    {
        // debug
        public static bool debugFrame = false;
        public static bool debugRecord = false;
        public static bool debugStageOpen = false;
        public static int multiGhostIndex = 0;

        // stage: Json/mapData/1.json … 6.json, three stage buttons on each ScrollItem page
        public static int stageCount = 6;
        public static int scrollItemCount = 3;
        // Stages up to this number show the tutorial pointer.
        public static int tutorialStage = 3;
        // Two lives; the third star comes from the star item.
        public static int stageCrashCountMax = 2;
        public static int stageCoin = 10;
        // Indexes 0..2: points for each newly earned star; index 3: points for every clear.
        public static List<int> StageRewardPointList = new List<int>() { 10, 10, 10, 10 };
        // x: the reward (below 10 a count of items, else gold), y: the points it takes.
        public static List<Vector2> RewardItemList = new List<Vector2>()
        {
            new Vector2(50, 20),
            new Vector2(1, 20),
            new Vector2(100, 20),
            new Vector2(1, 20),
            new Vector2(150, 20),
            new Vector2(2, 20),
        };
        // starList indexes whose clear brings the review prompt; full-screen ads wait for them.
        public static List<int> ReviewStageList = new List<int>() { 2, 4 };
        public static List<int> ContinueGoldList = new List<int>() { 100, 200, 300 };

        // item (index 0: the shield)
        public static List<int> ItemPriceList = new List<int>() { 200 };
        public static int itemTimer = 10;
        public static float itemBlickTimer = 3f;

        // challenge: Json/mapData/challenge.json
        public static int challengeCarCount = 4;
        public static int challengeCrashCountMax = 3;
        public static float challengeTime = 90f;
        public static int challengeReward = 10;

        // multi: Json/mapData/M01.json, M02.json and Json/recordData/<1|2>_<0..2>.json
        public static int multiStageCount = 2;
        public static int multiCrashCountMax = 3;
        public static float multiWaitTime = 10f;
        public static float multiStartTime = 3f;
        public static float multiGameTime = 90f;
        public static int multiReward = 100;
        public static List<string> multiFakeName = new List<string>() { "Driver", "Parker", "Racer", "Wheel", "Speedy" };
        public static int multiFakeNumber = 999;
        // Flag sprites Sprites/flag/<code>.
        public static List<string> multiFakeNation = new List<string>() { "us", "jp", "de", "fr", "gb", "br", "kr" };

        // car: gear 0 D, 1 N, 2 R, 3 P
        public static int startGear = 0;
        public static List<string> playerCarList = new List<string>()
        {
            "Car01", "Car02", "Car03", "Car04", "Car05", "Car06", "Car07", "Car08",
            "Car09", "Car10", "Car11", "Car12", "Car13", "Car14", "Car15", "Car16",
        };
        public static List<int> playerCarPriceList = new List<int>()
        {
            0, 500, 800, 1000, 1500, 2000, 2500, 3000,
            4000, 5000, 6000, 7000, 8000, 10000, 12000, 15000,
        };
        public static List<string> objCarList = new List<string>() { "ParkedCar01", "ParkedCar02" };
        // One row per car; columns 6 and 7 are the cinematic camera's local position and euler
        // angles. The orbit modes compute their own pose, so columns 0..5 stay zero.
        public static Vector3[,] playerCarCameraList = new Vector3[16, 8]
        {
            { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, new Vector3(0f, 2.2f, -5.5f), new Vector3(12f, 0f, 0f) },
            { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, new Vector3(0f, 2.2f, -5.5f), new Vector3(12f, 0f, 0f) },
            { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, new Vector3(0f, 2.2f, -5.5f), new Vector3(12f, 0f, 0f) },
            { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, new Vector3(0f, 2.2f, -5.5f), new Vector3(12f, 0f, 0f) },
            { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, new Vector3(0f, 2.2f, -5.5f), new Vector3(12f, 0f, 0f) },
            { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, new Vector3(0f, 2.5f, -6.5f), new Vector3(12f, 0f, 0f) },
            { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, new Vector3(0f, 2.5f, -6.5f), new Vector3(12f, 0f, 0f) },
            { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, new Vector3(0f, 2.5f, -6.5f), new Vector3(12f, 0f, 0f) },
            { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, new Vector3(0f, 2.5f, -6.5f), new Vector3(12f, 0f, 0f) },
            { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, new Vector3(0f, 2.5f, -6.5f), new Vector3(12f, 0f, 0f) },
            { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, new Vector3(0f, 2.5f, -6.5f), new Vector3(12f, 0f, 0f) },
            { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, new Vector3(0f, 3f, -8f), new Vector3(14f, 0f, 0f) },
            { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, new Vector3(0f, 3f, -8f), new Vector3(14f, 0f, 0f) },
            { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, new Vector3(0f, 3f, -8f), new Vector3(14f, 0f, 0f) },
            { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, new Vector3(0f, 3f, -8f), new Vector3(14f, 0f, 0f) },
            { Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, Vector3.zero, new Vector3(0f, 3f, -8f), new Vector3(14f, 0f, 0f) },
        };

        // gold and ads
        public static List<int> InAppGoldList = new List<int>() { 1000, 3000, 5500, 12000, 25000, 60000 };
        public static int adsVideoGold = 100;
        public static int TimeRewardGold = 100;
        // Seconds between two time rewards.
        public static int timeRewarDealyTime = 3600;
        // Points a full-screen ad point adds: 0 stage up to 20, 1 later stage, 2 challenge.
        public static List<int> adsFullAddPointList = new List<int>() { 1, 2, 2 };
        public static int adsFullShowPoint = 4;
        public static float adsFullSceneChangeDelayTime = 0.5f;

        // One code per LANGUAGE, in order (the TextData list names; IN reads "in").
        public static List<string> languageStrList = new List<string>()
        {
            "ko", "en", "ja", "zh_CN", "zh_TW", "de", "it", "es", "fr", "in", "pt", "vi", "tr", "th", "ru", "hi",
        };

        // IP-country service; answers {"countryCode":"DE"}.
        public static string gdprIpCheckUrl = "https://ipcheck.example.com/country.json";
    }
}
