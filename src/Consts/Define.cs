/// <summary>
/// Declares game constants as enums for game modes, text keys, popup types, in-game actions, game
/// phases, leaderboards, achievements and languages, plus a parameterless delegate. Every enum
/// starts at zero and counts up by one in declaration order, so inserting or reordering a member
/// shifts the integer value of every later member.
/// </summary>
public enum GameMode{
    GM_STAGE = 0,
    GM_CHALLENGE,
    GM_MULTI
}
public enum TextList{
    ITEM_INFO = 0,
    ITEM_INFO2,
    ITEM_COUNT,
    APP_EXIT,
    GAME_RESTART,
    GAME_END,
    REVIEW,
    REWARD_SUCCESS,
    REWARD_FAIL,
    REWARD_FAIL2,
    SOUND_LIC,
    MULTI_REMATCH,
    MULTI_LEFTROOM,
    MULTI_WAITINGOPP,
    MULTI_CONNECTLOST,
    NEEDLOGIN
}
public enum MessagePopupType {
	 MP_TYPE_OK,
	 MP_TYPE_YESNO
}
public enum GameAction{
    GA_PAUSE = 0,   // text Paused
    GA_ITEMUSE ,     // text Using Item
    GA_GAMECLEAR,    // text Game Clear
    GA_RETRY,
    GA_NEXT,        // text Start Next?
    GA_CONTINUE,    //EndGame
    GA_EXIT,        // back to map
    GA_SCENECHANGE,  // SceneChanging
    GA_SELFDISCONNECT,// 내가 나갈때
    GA_ENEMYDISCONNECT,// 상대방이 나갈때
}

public enum GamePhase{
    GP_INIT = 0,
    GP_START,
    GP_PLAYING,
    GP_GAMEEND
}


namespace Consts
{
    /// <summary>
    /// Any method that takes no arguments and returns nothing can be passed as this callback.
    /// </summary>
    public delegate void LambdaFunc();


    public enum LEADERBOARD
    {
        STAR,
        MULTI,
        CHALLENGE
    }

    //업적
    public enum ACHIEVEMENT
    {
        STAGE1, //입문
        STAGE10,
        STAGE50,
        STAGE100,
        STAGE200,
        STAGE300,
        STAGE400,
        STAGE500,
        STAGE600,
        MULTI1,
        MULTI5,
        MULTI10,
        MULTI50,
        MULTI100,

        CHAL1,
        CHAL25,
        CHAL50,
        CHAL500,
        CHAL1000,
        CHAL5000,
    }

    /// <summary>
    /// Values run from KO at 0 to HI at 15 in the order listed.
    /// </summary>
    public enum LANGUAGE
    {
        KO,
        EN,
        JA,
        ZH_CH,
        ZH_TW,
        DE,  //독일어
        IT,
        ES,  //스페인어
        FR,
        IN,
        PT,
        VI,
        TR,
        TH,
        RU,
        HI,
    }
}
