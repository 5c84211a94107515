/*
 * Tracks the two consent ticks and moves on once both are set. Each toggle handler flips its flag,
 * shows or hides its tick image and restarts one polling coroutine. Once both flags are true, the
 * coroutine saves consent through MainManager and picks the next scene from GdprManager,
 * MainManager and MoreManager state. Until then, Escape quits the app.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class AgreeScene : MonoBehaviour {

    [SerializeField]
    private Image _imgAgreeUse;

    [SerializeField]
    private Image _imgAgreeInfo;

    private bool _agreeUse = false;
    private bool _agreeInfo = false;

	public void agreeUse()
    {
        _agreeUse = !_agreeUse;
        _imgAgreeUse.enabled = _agreeUse;
        // Stopping by the same name first keeps only one polling loop running, however often the
        // boxes are tapped.
        StopCoroutine("checkAgree");
        StartCoroutine("checkAgree");
    }

    public void agreeInfo()
    {
        _agreeInfo = !_agreeInfo;
        _imgAgreeInfo.enabled = _agreeInfo;
        StopCoroutine("checkAgree");
        StartCoroutine("checkAgree");
    }

	IEnumerator checkAgree()
	{
		while (true)
		{
			// Every check waits a full second, so a tick undone within that second never triggers
			// a scene load.
			yield return new WaitForSeconds(1f);

			if (_agreeUse && _agreeInfo)
			{
				MonoSingleton<MainManager>.Instance.SetAgreeKr(true);
				
				//gdpr 개인정보 이용동의 체크
				if (GdprManager.Instance.isGdprIpChecking || GdprManager.Instance.isGdprPopOn)
				{
					MonoSingleton<SceneLoader>.Instance.SceneLoad("VelrovoUtil/GdprManager/GdprScene", 0, GameMode.GM_STAGE);
				}
				else
				{
					bool bFirstAction = MonoSingleton<MainManager>.Instance.isFirstTime;
					bool bMoreAction = MoreManager.Instance.isMoreViewOk();
					// The main scene loads on a first run or when MoreManager refuses the view;
					// the promotion scene loads only on a later run where it is allowed.
					if (bFirstAction || false == bMoreAction)
					{
						MonoSingleton<SceneLoader>.Instance.SceneLoad(MainScene.GetScenePath(), 0, GameMode.GM_STAGE);
					}
					else
					{
						MonoSingleton<SceneLoader>.Instance.SceneLoad("VelrovoUtil/MoreManager/MoreScene", 0, GameMode.GM_STAGE);
					}
				}
			}
		}	// while
	}
    
    void Update () 
    {
        // Escape quits only while at least one box is still unticked.
        if (false == _agreeUse || false == _agreeInfo)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Application.Quit();
            }
        }
    }
}
