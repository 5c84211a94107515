/*
 * Builds the more-games screen each time it is enabled. It hides the mid ad through AdaptManager,
 * takes 12 randomly ordered icons and the frame image paths from MoreManager, and loads them into
 * the background, the icon buttons and the close, more and start images. Each layout table has two
 * entries, indexed by MoreManager's orientation value: 0 for row and 1 for column. Escape returns
 * to the main scene.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class UIMoregames : MonoBehaviour
{

    [SerializeField]
    private Image _imgBg;
    [SerializeField]
    private Image _imgClose;
    [SerializeField]
    private Image _imgMore;
    [SerializeField]
    private Image _imgStart;
    [SerializeField]
    private MoreButton[] _moreBtns;

    void OnEnable()
    {
        AdaptManager.Instance.SendHideMidAd();

        // Twelve slots match what getIconlist fills. Both grid shapes, 2 by 6 for row and 4 by 3
        // for column, hold exactly 12 cells.
        MoreManager.IconInfo[] arrIcon = new MoreManager.IconInfo[12];
        MoreManager.MoreEtcImgInfo moreEtcImgInfo = new MoreManager.MoreEtcImgInfo();
        float fImageSizeX = Screen.width;
        float fImageSizeY = Screen.height;
        Vector2 vImageSize = new Vector2(Screen.width, Screen.height);
        float[] fArr_CloseEdgeWidth = { 0.03f, 0.047f };
        float[] fArr_StartEdgeWidth = { 0.03f, 0.047f };
        float[] fArr_StartEdgeHeight = { 0.25f, 0.164f };
        float[] fArr_MoreEdgeHeight = { 0.027f, 0.02f };
        // The offset arrays are left at zero, so they add nothing to the computed positions.
        float[] fArr_IconOffsetWidth = new float[2];
        float[] fArr_IconOffsetHeight = new float[2];
        float[] fArr_IconEdgeWidth = { 0.159f, 0.328f };
        float[] fArr_IconEdgeHeight = { 0.285f, 0.179f };
        float[] fArr_PaddingIconWidth = { 0.14f, 0.25f };
        float[] fArr_PaddingIconHeight = { 0.25f, 0.14f };
        int[] nArr_IconCntWidth = { 2, 4 };
        int[] nArr_IconCntHeight = { 6, 3 };
        int nScreenValue = (int)MoreManager.Instance.m_cScreen;

        // If MoreManager has not finished loading, arrIcon and moreEtcImgInfo keep their defaults
        // and every path passed to the loader is null.
        MoreManager.Instance.getIconlist(ref arrIcon, ref moreEtcImgInfo);
        {
            Utils.loadTextureFromFile(ref _imgBg, moreEtcImgInfo.strBackgroundfile);
            // Fit scale for the background is the smaller of the two axis ratios. Example: a 1080
            // by 1920 screen with a 720 by 1280 texture gives 1.5 on both axes.
            float fImageRatiox = vImageSize.x / _imgBg.mainTexture.width;
            float fImageRatioy = vImageSize.y / _imgBg.mainTexture.height;
            float fImageRatio = (fImageRatiox < fImageRatioy) ? fImageRatiox : fImageRatioy;
            Vector2 vPos = Vector2.zero;
            int nIconIndex = 0;
            // The outer index i counts grid rows from nArr_IconCntWidth and moves y; the inner
            // index j moves x. The icon data comes from position i + j times the row count, while
            // buttons are taken in sequence.
            for (int i = 0; i < nArr_IconCntWidth[nScreenValue]; ++i)
            {
                for (int j = 0; j < nArr_IconCntHeight[nScreenValue]; ++j)
                {
                    // Example for the column layout on a 1080-wide screen: x = 1080 × 0.047 + 1080
                    // × 0.328 × j + 1080 × 0.25 × 0.5, which is about 185.8 for j = 0 and 540 for
                    // j = 1.
                    vPos.x = vImageSize.x * fArr_CloseEdgeWidth[nScreenValue] + vImageSize.x * fArr_IconOffsetWidth[nScreenValue]
                        + vImageSize.x * fArr_IconEdgeWidth[nScreenValue] * j
                        + vImageSize.x * fArr_PaddingIconWidth[nScreenValue] * 0.5f;
                    vPos.y = vImageSize.y * fArr_StartEdgeHeight[nScreenValue] + vImageSize.y * fArr_IconOffsetHeight[nScreenValue]
                        + vImageSize.y * fArr_IconEdgeHeight[nScreenValue] * i
                        + vImageSize.x * fArr_PaddingIconHeight[nScreenValue] * 0.5f;
                    Utils.loadTextureFromFile(ref _moreBtns[nIconIndex]._imgShadow, moreEtcImgInfo.strBtnbackfile);
                    _moreBtns[nIconIndex]._imgShadow.SetNativeSize();
                    _moreBtns[nIconIndex].packageInfo = arrIcon[i + j * nArr_IconCntWidth[nScreenValue]].strPackage;

                    Utils.loadTextureFromFile(ref _moreBtns[nIconIndex]._imgIcon, arrIcon[i + j * nArr_IconCntWidth[nScreenValue]].strImgfile);
                    _moreBtns[nIconIndex]._imgIcon.SetNativeSize();
                    // Installed packages are drawn at 0.2941 alpha with the got-it badge; all
                    // others are fully opaque, with the badge disabled.
                    if (arrIcon[i + j * nArr_IconCntWidth[nScreenValue]].nExist == MoreManager.MOBI_EXIST._exist)
                    {
                        _moreBtns[nIconIndex]._imgIcon.color = new Color(1.0f, 1.0f, 1.0f, 0.2941f);
                    }
                    else
                    {
                        _moreBtns[nIconIndex]._imgIcon.color = Color.white;
                    }
                    if (arrIcon[i + j * nArr_IconCntWidth[nScreenValue]].nExist == MoreManager.MOBI_EXIST._exist)
                    {
                        _moreBtns[nIconIndex]._imgGotIt.enabled = true;
                        Utils.loadTextureFromFile(ref _moreBtns[nIconIndex]._imgGotIt, moreEtcImgInfo.strGotitfile);
                        _moreBtns[nIconIndex]._imgGotIt.SetNativeSize();
                    }
                    else
                    {
                        _moreBtns[nIconIndex]._imgGotIt.enabled = false;
                    }
                    ++nIconIndex;
                }
            }
            // The close, more and start images load their textures only; the start image's current
            // size is read to compute a corner position.
            Utils.loadTextureFromFile(ref _imgClose, moreEtcImgInfo.strXbtnfile);
            Utils.loadTextureFromFile(ref _imgMore, moreEtcImgInfo.strMorebtnfile);
            Vector2 vPosMore;
            vPosMore = new Vector2(fImageSizeX * fArr_CloseEdgeWidth[nScreenValue], fImageSizeY * fArr_MoreEdgeHeight[nScreenValue]);
            Utils.loadTextureFromFile(ref _imgStart, moreEtcImgInfo.strStartbtnfile);
            vPosMore = new Vector2(fImageSizeX - fImageSizeX * fArr_StartEdgeWidth[nScreenValue] - _imgStart.rectTransform.sizeDelta.x * 0.5f, fImageSizeY * fArr_MoreEdgeHeight[nScreenValue] +
                _imgStart.rectTransform.sizeDelta.y * 0.5f);
        }
    }

    private void Update()
    {
        // Escape always leads to the main scene from here, unlike GdprScene, where it quits the
        // app.
        if (Input.GetKeyDown(KeyCode.Escape) == true)
        {
            SceneLoader.Instance.SceneLoad(MainScene.GetScenePath());
        }
    }
}
