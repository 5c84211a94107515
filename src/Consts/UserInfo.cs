/*
 * Player progress with the values a new player starts from.
 */
using System.Collections.Generic;

namespace Consts
{
    public class UserInfo
    {
        public int gold = 100;

        public int saveCount = 0;

        public int everydayEventIndex = 0;
        public int rewardScore = 0;

        public int reviewCount = 0;

        public long lastAccessTimeReward = 0;

        /// <summary>
        /// Starts with one entry, 3; score starts as two zeros.
        /// </summary>
        public List<int> itemList = new List<int>() { 3 };

        public List<int> score = new List<int>() {0,0};

        public int carIndex = 0;
        /// <summary>
        /// Sixteen flags with only the first true; carIndex starts at 0, that one slot.
        /// </summary>
        public List<bool> carList = new List<bool>() { true, false, false, false, false, false, false, false, false, false, false, false, false, false, false, false };

        public List<int> stageGoldList = new List<int>();

        public List<int> starList = new List<int>();
    }
}
