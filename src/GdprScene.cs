/*
 * Drives the consent screen. While GdprManager has no country code and is still checking the IP,
 * it shows a loading panel with a spinning indicator, and it hides that panel once the popup is
 * on. Otherwise it leaves for the next scene. Agreeing records consent through GdprManager and
 * then loads either the main scene or the more-games scene. Escape and disagree both quit the app.
 * The scene choice calls MoreManager.isMoreViewOk, and the first call to that method also makes
 * its random view draw.
 */
using System.Diagnostics;

using UnityEngine;
using UnityEngine.SceneManagement;

using System.Collections;
using System.Collections.Generic;

using Debug = UnityEngine.Debug;

public class GdprScene : MonoBehaviour
{
    [SerializeField]
    private GameObject _closeBtn;
    [SerializeField]
    private GameObject _loadingPanel;
    [SerializeField]
    private GameObject _loadingIndicator;

    void OnEnable()
    {
        // The coroutine starts only when both flags are set; if they are not, the panel keeps
        // whatever active state the scene gave it.
        if(GdprManager.Instance.isNoCountryCode && GdprManager.Instance.isGdprIpChecking)
        {   // 국가코드가 없거나 IP체크중일때는 로딩화면을 사용한다.
            _loadingPanel.SetActive(true);
            StartCoroutine(checkLoadingInticator());
        }
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {   // 동의하지 않음과 같은 처리
            setDisagree();
        }
    }
    /// <summary>
    /// Polls GdprManager once per frame and does nothing while a country code exists. While the IP
    /// check runs, it turns the indicator by 180 degrees per second of frame time; for example, a
    /// 0.02 s frame gives 3.6 degrees.
    /// </summary>
    IEnumerator checkLoadingInticator()
    {
        while (true)
        {
            if (GdprManager.Instance.isNoCountryCode)
            {
                if (GdprManager.Instance.isGdprIpChecking)
                {   // 국가코드가 없고 GDPR IP 체커를 사용중일때만 로딩인디게이터를 사용한다.
                    Vector3 angles = _loadingIndicator.transform.eulerAngles;
                    angles.z -= 180.0f * Time.deltaTime;
                    _loadingIndicator.transform.eulerAngles = angles;
                }
                else if(GdprManager.Instance.isGdprPopOn)
                {
                    _loadingPanel.SetActive(false);
                }
                else
                {
                    if (MainManager.Instance.isFirstTime || !MoreManager.Instance.isMoreViewOk())
                        SceneLoader.Instance.SceneLoad(MainScene.GetScenePath());
                    else
                        SceneLoader.Instance.SceneLoad("VelrovoUtil/MoreManager/MoreScene");
                    yield break;
                }
            }

            yield return new WaitForEndOfFrame();
        }
    }

    // 동의Enum 동의여부 설정 함수
    public void setAgree()
    {
        // Consent is stored before the scene choice. The choice goes to the main scene on the
        // first run or when MoreManager declines the view.
        GdprManager.Instance.setAgree();
        if (MainManager.Instance.isFirstTime || !MoreManager.Instance.isMoreViewOk())
            SceneLoader.Instance.SceneLoad(MainScene.GetScenePath());
        else
            SceneLoader.Instance.SceneLoad("VelrovoUtil/MoreManager/MoreScene");
    }

    public void setDisagree()
    {
        // Quitting is the only response to refusal, and Escape uses the same path.
        Application.Quit();
    }

    public void viewDetail()
    {
        GdprManager.Instance.goDetailView();
    }
}
