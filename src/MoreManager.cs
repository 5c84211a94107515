/*
 * Loads a cross-promotion list for the more-games screen. A pipe-separated settings string sent to
 * NativeMoreSet resets the state and fetches a JSON file. setMoreJson filters that file's packages
 * by OS, this app and country, then starts downloads for the six frame images and for each icon
 * not yet cached under persistentDataPath. Every finished download retries package_install_check,
 * which validates each file as an image. Once all six frame images and at least 12 icons are
 * local, it marks installed packages and sets the done flag that isMoreViewOk and getIconlist
 * depend on. A single shared instance is kept across scenes through Instance.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MoreManager : MonoBehaviour
{
    /// <summary>
    /// Shared instance, set by Awake for a component placed in a scene or created on first use by
    /// Instance.
    /// </summary>
    static MoreManager _instance = null;

    enum MOBI_OS
    {
        _aos = 0,
        _ios,
    };
    enum MOBI_IMGTYPE
    {
        _webp = 0,
        _png,
    };
    /// <summary>
    /// Its integer value, 0 or 1, is also used by UIMoregames as an index into its two-entry layout
    /// tables, so the order of members matters.
    /// </summary>
    public enum MOBI_SCREEN
    {
        _row = 0,
        _col
    };
    /// <summary>
    /// During loading this flag means the image file is local. After package_install_check it is
    /// reset and set again only for packages reported as installed.
    /// </summary>
    public enum MOBI_EXIST
    {
        _none_exist = 0,
        _exist
    };
    /// <summary>
    /// strImgfile holds the remote URL until the file is saved, then the full local path.
    /// </summary>
    public struct IconInfo
    {
        public MOBI_EXIST nExist;
        public string strPackage;
        public string strImgfile;
    };
    /// <summary>
    /// Local paths of the six frame images, copied in order from g_etcInfo slots 0 to 5 by
    /// getIconlist.
    /// </summary>
    public struct MoreEtcImgInfo
    {
        public string strBackgroundfile;
        public string strGotitfile;
        public string strBtnbackfile;
        public string strMorebtnfile;
        public string strStartbtnfile;
        public string strXbtnfile;
    };
    struct etcInfo
    {
        public MOBI_EXIST nExist;
        public string strfile;
    };

    private MOBI_OS m_cOs;
    [HideInInspector]
    public MOBI_SCREEN m_cScreen;
    /// <summary>
    /// Percentage chance that the first isMoreViewOk call returns true; the default is 10 and the
    /// JSON RATE value replaces it.
    /// </summary>
    private int m_nViewRate;
    private bool m_bDownloadDone;
    /// <summary>
    /// True until isMoreViewOk has been called once after the last reset; only that first call
    /// makes the random draw.
    /// </summary>
    private bool m_bFirstIconCall;
    /// <summary>
    /// When true, the first isMoreViewOk call returns false whatever the draw.
    /// </summary>
    private bool m_bPushStart;
    /// <summary>
    /// Count of icons whose image is local. For loading to complete it must equal the icon count
    /// and be at least 12.
    /// </summary>
    private int m_nDownloadIconCnt;
    /// <summary>
    /// Count of local frame images; it must reach 6 for loading to complete.
    /// </summary>
    private int m_nDownloadEtcCnt;
    private string m_strImgFormat;
    private string m_strInfo;
    private string m_strCountry;
    private List<IconInfo> m_IconinfoVector = new List<IconInfo>();
    /// <summary>
    /// Packages reported as installed. connect_cdn does not clear this list, so its entries survive
    /// a reload.
    /// </summary>
    private List<string> m_strInstallList = new List<string>();
    private MoreEtcImgInfo m_MoreEtcImgInfo;
    /// <summary>
    /// Slots hold, in order, the background, got-it badge, icon back, more button, start button and
    /// close button, matching the fields of MoreEtcImgInfo.
    /// </summary>
    etcInfo[] g_etcInfo = new etcInfo[6];

    /// <summary>
    /// Sets defaults: Android, column layout, a 10 percent rate and nothing downloaded. connect_cdn
    /// sets the same values again at the start of each load.
    /// </summary>
    private MoreManager()
    {
        Debug.Log("MoreManager MoreManager ");
        m_cOs = MOBI_OS._aos;
        m_cScreen = MOBI_SCREEN._col;
        m_bDownloadDone = false;
        m_bFirstIconCall = true;
        m_bPushStart = false;
        m_strInfo = string.Empty;
        m_strCountry = string.Empty;
        m_nViewRate = 10;
        m_nDownloadIconCnt = 0;
        m_nDownloadEtcCnt = 0;
        m_strInstallList.Clear();
    }
    ~MoreManager()
    {
        m_IconinfoVector.Clear();
        m_strInstallList.Clear();
    }

    /// <summary>
    /// Returns the shared instance. If none exists it creates a GameObject named MoreManager that
    /// survives scene loads and adds this component; that component's Awake runs during
    /// AddComponent, finds _instance still null and registers itself.
    /// </summary>
    public static MoreManager Instance
    {
        get
        {
            if (_instance == null)
            {
                var instance = new GameObject();
                DontDestroyOnLoad(instance);
                instance.name = "MoreManager";
                _instance = instance.AddComponent<MoreManager>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// A later copy that finds an instance already registered stays alive but is not the shared
    /// one, and calls through Instance keep reaching the first.
    /// </summary>
    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
    /// <summary>
    /// Comparing with true uses UnityEngine.Object's bool conversion, so the reference is dropped
    /// only while the object is still alive. The GameObject itself is left in place.
    /// </summary>
    public void closeInstance()
    {
        if (_instance == true)
        {
            _instance = null;
        }
    }

    /// <summary>
    /// Resets every download flag, counter, icon and frame slot, and then starts fetching the JSON.
    /// A country of "none", or null, becomes empty, and later that drops every package with a
    /// country restriction. For example, the webp image type makes every image URL end in ".webp".
    /// </summary>
    private void connect_cdn(MOBI_OS p_nOs, MOBI_IMGTYPE p_nImgType, MOBI_SCREEN p_nScreen, string p_strInfo, string p_strCountry, string p_strConnectUrl, bool p_bPushStart)
    {
        if (p_strCountry.Equals("none"))
        {
            p_strCountry = string.Empty;
        }
        m_bDownloadDone = false;
        m_bFirstIconCall = true;
        m_bPushStart = p_bPushStart;
        m_nViewRate = 10;
        m_nDownloadIconCnt = 0;
        m_nDownloadEtcCnt = 0;
        m_IconinfoVector.Clear();
        for (short i = 0; i < 6; ++i)
        {
            g_etcInfo[i].nExist = MOBI_EXIST._none_exist;
            g_etcInfo[i].strfile = string.Empty;
        }
        m_cOs = p_nOs;
        m_cScreen = p_nScreen;
        if (p_nImgType == MOBI_IMGTYPE._webp)
        {
            m_strImgFormat = ".webp";
        }
        else
        {
            m_strImgFormat = ".png";
        }
        m_strInfo = p_strInfo;
        if (p_strCountry != null)
        {
            m_strCountry = p_strCountry;
        }
        else
        {
            m_strCountry = string.Empty;
        }
        // json 파일 받아오기 시작
        StartCoroutine(getJson(p_strConnectUrl));
    }
    /// <summary>
    /// Fetches the JSON with the legacy WWW class. On an error it gives up without retrying, so the
    /// done flag stays false and isMoreViewOk keeps returning false.
    /// </summary>
    IEnumerator getJson(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null)
        {
            www.Dispose();
            yield break;
        }
        Instance.setMoreJson(www.text);
        www.Dispose();
    }

    /// <summary>
    /// Random.Range(0, 100) gives 0 to 99, so adding 1 gives 1 to 100. With a rate of 10 the first
    /// call is true when the draw is 1 to 10, about one call in ten, and it is false if loading has
    /// not finished or the push flag is set. Later calls report only whether loading finished.
    /// </summary>
    public bool isMoreViewOk()
    {
        if (m_bFirstIconCall == true)
        {
            m_bFirstIconCall = false;
            return (!m_bPushStart && m_bDownloadDone && m_nViewRate >= (Random.Range(0, 100) + 1)) ? true : false;
        }
        else
        {
            return m_bDownloadDone;
        }
    }

    /// <summary>
    /// Does nothing until loading completes. After that it copies the frame image paths and fills
    /// slots 0 to 11 of p_IconInfo with distinct icons in random order. The caller's array must
    /// hold at least 12 entries; completion already guarantees at least 12 icons.
    /// </summary>
    public void getIconlist(ref IconInfo[] p_IconInfo, ref MoreEtcImgInfo p_moreEtcInfo)
    {
        if (m_bDownloadDone)
        {
            p_moreEtcInfo.strBackgroundfile = g_etcInfo[0].strfile;
            p_moreEtcInfo.strGotitfile = g_etcInfo[1].strfile;
            p_moreEtcInfo.strBtnbackfile = g_etcInfo[2].strfile;
            p_moreEtcInfo.strMorebtnfile = g_etcInfo[3].strfile;
            p_moreEtcInfo.strStartbtnfile = g_etcInfo[4].strfile;
            p_moreEtcInfo.strXbtnfile = g_etcInfo[5].strfile;
            int nIndexSize = m_IconinfoVector.Count;
            int[] nIndex = new int[nIndexSize];
            int[] arrSelectIndex = new int[nIndexSize];
            for (int j = 0; j < nIndexSize; ++j)
            {
                nIndex[j] = j;
            }
            // Draws without repetition. Each round picks one of the nIndexSize - i remaining
            // candidates and shifts the later ones left over it. Example with 3 icons: nIndex is
            // {0,1,2}; drawing position 1 yields icon 1 and leaves {0,2,2}, and the next draw
            // comes only from positions 0 and 1.
            for (int i = 0; i < nIndexSize; ++i)
            {
                int nRndIndex = Random.Range(0, nIndexSize - i);
                arrSelectIndex[i] = nIndex[nRndIndex];
                for (int j = nRndIndex; j < nIndexSize - 1; ++j)
                {
                    nIndex[j] = nIndex[j + 1];
                }
            }
            for (int i = 0; i < 12; ++i)
            {
                p_IconInfo[i].nExist = m_IconinfoVector[arrSelectIndex[i]].nExist;
                p_IconInfo[i].strPackage = m_IconinfoVector[arrSelectIndex[i]].strPackage;
                p_IconInfo[i].strImgfile = m_IconinfoVector[arrSelectIndex[i]].strImgfile;
            }
        }
    }

    private void setPackagename(string p_strPackage)
    {
        m_strInstallList.Add(p_strPackage);
    }

    /// <summary>
    /// Reads the configuration JSON and stops early if the JSON is empty, if this app's id is on
    /// the pipe-separated DENY_APPID list, or if any of the six frame image URLs is blank. In each
    /// of those cases the icons are not queued and loading never completes.
    /// </summary>
    private void setMoreJson(string p_strJson)
    {
        JsonData jsonData = JsonMapper.ToObject(p_strJson);
        if (jsonData.Count <= 0)
        {
            Debug.LogError("json parse failed");
            return;
        }

        string strDenyAppIDTemp;
        // An empty deny list is turned into "empty" so the deny check below is skipped.
        strDenyAppIDTemp = jsonData["DENY_APPID"].ToString();
        {
            if (string.IsNullOrEmpty(strDenyAppIDTemp))
            {
                strDenyAppIDTemp = "empty";
            }
        }
        string[] strDenyAppIDArr = strDenyAppIDTemp.Split('|');
        if (!strDenyAppIDTemp.Equals("empty"))
        {
            if (!string.IsNullOrEmpty(strDenyAppIDTemp))
            {
                for (int j = 0; j < strDenyAppIDArr.Length; j++)
                {
                    if (m_strInfo.Equals(strDenyAppIDArr[j]))
                    {
                        return;
                    }
                }
            }
        }

        // RATE is parsed as a base-10 integer; text that is not a number throws here.
        m_nViewRate = System.Convert.ToInt32(jsonData["RATE"].ToString(), 10);

        // 가로 세로 배경뷰 확인
        if (m_cScreen == MOBI_SCREEN._row)
        {
            g_etcInfo[0].strfile = jsonData["BG_IMG_URL_ROW"].ToString();
        }
        else
        {
            g_etcInfo[0].strfile = jsonData["BG_IMG_URL_COL"].ToString();
        }
        if (string.IsNullOrEmpty(g_etcInfo[0].strfile))
        {
            return;
        }
        // Each frame slot is handed to setEtcProc as soon as its URL is known, so frame downloads
        // can start before the package list has been read.
        setEtcProc(0);
        g_etcInfo[1].strfile = jsonData["GOTIT_IMG_URL"].ToString();
        if (string.IsNullOrEmpty(g_etcInfo[1].strfile))
        {
            return;
        }
        setEtcProc(1);
        g_etcInfo[2].strfile = jsonData["ICONBACK_IMG_URL"].ToString();
        if (string.IsNullOrEmpty(g_etcInfo[2].strfile))
        {
            return;
        }
        setEtcProc(2);
        g_etcInfo[3].strfile = jsonData["MORE_IMG_URL"].ToString();
        if (string.IsNullOrEmpty(g_etcInfo[3].strfile))
        {
            return;
        }
        setEtcProc(3);
        g_etcInfo[4].strfile = jsonData["START_IMG_URL"].ToString();
        if (string.IsNullOrEmpty(g_etcInfo[4].strfile))
        {
            return;
        }
        setEtcProc(4);
        g_etcInfo[5].strfile = jsonData["X_IMG_URL"].ToString();
        if (string.IsNullOrEmpty(g_etcInfo[5].strfile))
        {
            return;
        }
        setEtcProc(5);
        string strAllowCountry = string.Empty;
        string strDenyCountry = string.Empty;
        string strAppID = string.Empty;
        string strIconImgURL = string.Empty;
        int nListCount = jsonData["PACKAGE"].Count;
        for (int i = 0; i < nListCount; ++i)
        {
            bool bIsOk = false;
            JsonData subJsonData = jsonData["PACKAGE"][i];

            // The package id and the country lists use different keys for Android and iOS; the
            // icon URL key is shared.
            if (m_cOs == MOBI_OS._aos)
            {
                strAllowCountry = subJsonData["AOS_ALLOW_CONTRY_CODE"].ToString();
                strDenyCountry = subJsonData["AOS_DENY_CONTRY_CODE"].ToString();
                strAppID = subJsonData["AOS_PACKAGE"].ToString();
            }
            else
            {
                strAllowCountry = subJsonData["IOS_ALLOW_CONTRY_CODE"].ToString();
                strDenyCountry = subJsonData["IOS_DENY_CONTRY_CODE"].ToString();
                strAppID = subJsonData["iOS_APPID"].ToString();
            }
            strIconImgURL = subJsonData["IMG_URL"].ToString();
            {
                if (string.IsNullOrEmpty(strIconImgURL))
                {
                    strIconImgURL = "empty";
                }
                if (string.IsNullOrEmpty(strAppID))
                {
                    strAppID = "empty";
                }
            }
            // A blank package id or icon URL has become "empty" by this point, so such entries are
            // skipped.
            if (strAppID.Equals("empty") || strIconImgURL.Equals("empty")
                || strAppID.Equals(string.Empty) || strIconImgURL.Equals(string.Empty))
            {
                continue;
            }

            bool bIsAllowCountry = false;
            bool bIsDenyCountry = false;
            // A country list counts as a restriction only when it is not blank and is neither
            // "empty" nor "all".
            if (!strAllowCountry.Equals("empty") && !string.IsNullOrEmpty(strAllowCountry) && !strAllowCountry.Equals("all"))
            {
                bIsAllowCountry = true;
            }
            if (!strDenyCountry.Equals("empty") && !string.IsNullOrEmpty(strDenyCountry) && !strDenyCountry.Equals("all"))
            {
                bIsDenyCountry = true;
            }

            // A package with a restriction is dropped when the device country is unknown, and this
            // app's own id is never listed. When both lists are present, only the allow list is
            // checked.
            if (!(m_strCountry.Length == 0 && (bIsAllowCountry == true || bIsDenyCountry == true)))
            {
                if (!m_strInfo.Equals(strAppID))
                {
                    if (bIsAllowCountry == false && bIsDenyCountry == false)
                    {
                        bIsOk = true;
                    }
                    else
                    {
                        if (bIsAllowCountry == true)
                        {
                            string[] strAllowArr = strAllowCountry.Split('|');
                            for (int j = 0; j < strAllowArr.Length; j++)
                            {
                                // Only the first two characters of each side are compared; for
                                // example, a device country "US" matches a list entry "US".
                                if (string.Compare(m_strCountry, 0, strAllowArr[j], 0, 2) == 0)
                                {
                                    bIsOk = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            bIsOk = true;
                            string[] strDenyArr = strDenyCountry.Split('|');
                            for (int j = 0; j < strDenyArr.Length; j++)
                            {
                                if (string.Compare(m_strCountry, 0, strDenyArr[j], 0, 2) == 0)
                                {
                                    bIsOk = false;
                                    break;
                                }
                            }
                        }
                    }
                    if (bIsOk == true)
                    {
                        // The cache name is the last URL segment, with its leading slash and the
                        // added extension, placed under persistentDataPath. Example: a URL ending
                        // in "/a" with the png format maps to persistentDataPath + "/a.png". If
                        // that file already exists, the local path is used and no download starts.
                        strIconImgURL += m_strImgFormat;
                        IconInfo iconInfo;
                        iconInfo.nExist = MOBI_EXIST._none_exist;
                        iconInfo.strPackage = strAppID;
                        string strTemp = strIconImgURL.Substring(strIconImgURL.LastIndexOf("/"));
                        string strConvert = string.Format("{0}{1}", Application.persistentDataPath, strTemp);
                        if (System.IO.File.Exists(strConvert))
                        {
                            iconInfo.nExist = MOBI_EXIST._exist;
                            iconInfo.strImgfile = strConvert;
                        }
                        else
                        {
                            iconInfo.strImgfile = strIconImgURL;
                        }
                        m_IconinfoVector.Add(iconInfo);
                    }
                }
            }
        }
        // Counts icons that are already cached and starts downloads for the rest. When every icon
        // was cached, no icon download will run the check, so the check is tried here.
        for (int i = 0; i < m_IconinfoVector.Count; ++i)
        {
            if (m_IconinfoVector[i].nExist == MOBI_EXIST._exist)
            {
                m_nDownloadIconCnt++;
                continue;
            }
            else
            {
                StartCoroutine(iconDownload(m_IconinfoVector[i].strImgfile));
            }
        }
        if ((m_nDownloadIconCnt == m_IconinfoVector.Count) && (m_nDownloadIconCnt >= 12))
        {
            package_install_check();
        }
    }

    /// <summary>
    /// Writes the bytes under the same cache name used by setMoreJson and points every icon with
    /// this URL at the local file, counting each one. An empty response leaves the icon pending, so
    /// loading never completes. The download that brings the count to the full total, with at least
    /// 12 icons, runs the check.
    /// </summary>
    IEnumerator iconDownload(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.bytes.Length == 0)
        {
            www.Dispose();
            yield break;
        }
        byte[] www_bytes = www.bytes;
        string strImgfile = url.Substring(url.LastIndexOf('/'));
        string strLocalFile = string.Format("{0}{1}", Application.persistentDataPath, strImgfile);
        System.IO.File.WriteAllBytes(Application.persistentDataPath + url.Substring(url.LastIndexOf('/')), www_bytes);
        for (int i = 0; i < Instance.m_IconinfoVector.Count; ++i)
        {
            if (Instance.m_IconinfoVector[i].strImgfile.Equals(url))
            {
                IconInfo info = Instance.m_IconinfoVector[i];
                info.strImgfile = strLocalFile;
                info.nExist = MOBI_EXIST._exist;
                Instance.m_IconinfoVector[i] = info;
                Instance.m_nDownloadIconCnt++;
            }
        }
        if ((Instance.m_IconinfoVector.Count == Instance.m_nDownloadIconCnt) && (Instance.m_nDownloadIconCnt >= 12))
        {
            Instance.package_install_check();
        }
        www.Dispose();
        yield return null;
    }

    /// <summary>
    /// Appends the image extension to the slot's URL. A cached file switches the slot to its local
    /// path and counts it; otherwise the download starts, and the slot keeps the URL so the
    /// download can find it.
    /// </summary>
    private void setEtcProc(int p_nIdx)
    {
        g_etcInfo[p_nIdx].strfile = string.Format("{0}{1}", g_etcInfo[p_nIdx].strfile, m_strImgFormat);
        string strTemp = string.Format("{0}{1}", Application.persistentDataPath, g_etcInfo[p_nIdx].strfile.Substring(g_etcInfo[p_nIdx].strfile.LastIndexOf('/')));
        if (System.IO.File.Exists(strTemp))
        {
            m_nDownloadEtcCnt++;
            g_etcInfo[p_nIdx].strfile = strTemp;
            g_etcInfo[p_nIdx].nExist = MOBI_EXIST._exist;
        }
        else
        {
            StartCoroutine(etcIconDownload(g_etcInfo[p_nIdx].strfile));
        }
    }
    /// <summary>
    /// Same flow as iconDownload for the six frame slots. It runs the check when the sixth slot is
    /// counted, which covers the case where the icons finished first.
    /// </summary>
    IEnumerator etcIconDownload(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.bytes.Length == 0)
        {
            www.Dispose();
            yield break;
        }
        byte[] www_bytes = www.bytes;
        string strLocalFile = string.Format("{0}{1}", Application.persistentDataPath, url.Substring(url.LastIndexOf('/')));
        System.IO.File.WriteAllBytes(Application.persistentDataPath + url.Substring(url.LastIndexOf('/')), www_bytes);
        for (int i = 0; i < 6; ++i)
        {
            if (g_etcInfo[i].strfile.Equals(url))
            {
                g_etcInfo[i].nExist = MOBI_EXIST._exist;
                g_etcInfo[i].strfile = strLocalFile;
                Instance.m_nDownloadEtcCnt++;
            }
        }
        if (Instance.m_nDownloadEtcCnt == 6)
        {
            Instance.package_install_check();
        }
        www.Dispose();
    }


    /// <summary>
    /// Runs only when all six frame images and all icons, at least 12, are local. Each file is
    /// loaded into a throwaway texture to test that it decodes. A non-empty file that is not an
    /// image is deleted and its slot cleared, and the method returns without setting the done flag.
    /// </summary>
    private void package_install_check()
    {
        if (m_nDownloadEtcCnt == 6 && (m_nDownloadIconCnt == m_IconinfoVector.Count) && (m_nDownloadIconCnt >= 12))
        {
            for (int i = 0; i < 6; ++i)
            {
                if (g_etcInfo[i].strfile.Length == 0)
                {
                    return;
                }
                byte[] tempfile = System.IO.File.ReadAllBytes(g_etcInfo[i].strfile);
                Texture2D tempTexture = new Texture2D(2, 2);
                bool isImage = tempTexture.LoadImage(tempfile);
                Destroy(tempTexture);

                if ((tempfile.Length != 0) && (!isImage))
                {
                    System.IO.File.Delete(g_etcInfo[i].strfile);
                    g_etcInfo[i].strfile = string.Empty;
                    g_etcInfo[i].nExist = MOBI_EXIST._none_exist;
                    return;
                }
            }
            // Each icon's flag is counted and then reset, so from here on nExist no longer means
            // the file exists. A count different from the icon total returns early.
            short nIndex = 0;
            for (int i = 0; i < m_IconinfoVector.Count; ++i)
            {
                if (m_IconinfoVector[i].nExist == MOBI_EXIST._exist)
                {
                    nIndex++;
                }
                IconInfo info = m_IconinfoVector[i];
                info.nExist = MOBI_EXIST._none_exist;
                m_IconinfoVector[i] = info;
                if (info.strImgfile.Length == 0)
                {
                    return;
                }
                byte[] tempfile = System.IO.File.ReadAllBytes(info.strImgfile);
                Texture2D tempTexture = new Texture2D(2, 2);
                bool isImage = tempTexture.LoadImage(tempfile);
                Destroy(tempTexture);
                if ((tempfile.Length != 0) && (!isImage))
                {
                    System.IO.File.Delete(info.strImgfile);
                    info.strImgfile = string.Empty;
                    m_IconinfoVector[i] = info;
                    return;
                }
            }
            if (nIndex != m_IconinfoVector.Count)
            {
                return;
            }
            nIndex = 0;
            for (short i = 0; i < 6; ++i)
            {
                if (g_etcInfo[i].nExist == MOBI_EXIST._exist)
                {
                    nIndex++;
                }
            }
            if (nIndex != 6)
            {
                return;
            }
            // Marks the icons whose package was reported as installed; UIMoregames draws these
            // faded and with the got-it badge.
            for (int i = 0; i < m_strInstallList.Count; ++i)
            {
                for (int j = 0; j < m_IconinfoVector.Count; ++j)
                {
                    if ((m_strInstallList[i].Equals(m_IconinfoVector[j].strPackage)))
                    {
                        IconInfo info = m_IconinfoVector[j];
                        info.nExist = MOBI_EXIST._exist;
                        m_IconinfoVector[j] = info;
                    }
                }
            }

            // Loading is marked complete only at this point.
            m_bDownloadDone = true;
        }
    }

    /// <summary>
    /// Expects exactly seven pipe-separated fields: OS key ("AOS_PACKAGE" or "iOS_APPID"), image
    /// type ("webp" or "png"), country, this app's id, JSON URL, orientation (0 means row, anything
    /// else column) and push flag (1 means true). A string with any other field count is ignored.
    /// The orientation field is parsed before validation, so text that is not a number there
    /// throws.
    /// </summary>
    void NativeMoreSet(string data)
    {
        string[] dataArr = data.Split('|');
        if (dataArr.Length != 7)
        {
            return;
        }

        bool bIsOk = true;

        MOBI_OS nOsType = MOBI_OS._aos;
        if (!string.IsNullOrEmpty(dataArr[0]))
        {
            if (dataArr[0].Equals("AOS_PACKAGE"))
            {
                nOsType = MOBI_OS._aos;
            }
            else if (dataArr[0].Equals("iOS_APPID"))
            {
                nOsType = MOBI_OS._ios;
            }
            else
            {
                bIsOk = false;
            }
        }
        else
        {
            bIsOk = false;
        }
        MOBI_SCREEN nScreenType = (int.Parse(dataArr[5]) == 0) ? MOBI_SCREEN._row : MOBI_SCREEN._col;
        MOBI_IMGTYPE nImgType = MOBI_IMGTYPE._png;
        // The single & evaluates both sides; after an earlier failure it still goes to the else
        // branch, which keeps bIsOk false.
        if (!string.IsNullOrEmpty(dataArr[1]) & bIsOk)
        {
            if (dataArr[1].Equals("webp"))
            {
                nImgType = MOBI_IMGTYPE._webp;
            }
            else if (dataArr[1].Equals("png"))
            {
                nImgType = MOBI_IMGTYPE._png;
            }
            else
            {
                bIsOk = false;
            }
        }
        else
        {
            bIsOk = false;
        }

        if (string.IsNullOrEmpty(dataArr[3]))
        {
            bIsOk = false;
        }
        if (string.IsNullOrEmpty(dataArr[4]))
        {
            bIsOk = false;
        }

        if (bIsOk)
        {
            bool bPushStart = int.Parse(dataArr[6]) == 1 ? true : false;
            Instance.connect_cdn(nOsType, nImgType, nScreenType, dataArr[3], dataArr[2], dataArr[4], bPushStart);
        }
    }

    /// <summary>
    /// Adds a package reported as installed and ignores blanks. The entry affects icons only when
    /// package_install_check runs after it.
    /// </summary>
    void NativeInstallPackage(string package)
    {
        if (!string.IsNullOrEmpty(package))
        {
            Instance.m_strInstallList.Add(package);
        }
    }
}
