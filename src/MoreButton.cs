/*
 * Button on the more-games screen, whose serialized type decides what OnClick does. A game tile
 * passes its packageInfo to AdaptManager.SendReview, the more button calls
 * AdaptManager.SendMoreGame, and start loads the main scene. UIMoregames fills the three images
 * and packageInfo.
 */
using UnityEngine;
using UnityEngine.UI;

public class MoreButton : MonoBehaviour
{
    [SerializeField]
    private MOREBUTTON_TYPE _type;

    public Image _imgShadow;
    public Image _imgIcon;
    public Image _imgGotIt;

    /// <summary>
    /// Set by UIMoregames for game tiles; it stays null for the more and start buttons.
    /// </summary>
    public string packageInfo { get; set; }

    private enum MOREBUTTON_TYPE
    {
        GAME = 0,
        MORE = 1,
        START = 2
    }

    public MoreButton()
    {
        Debug.Log("MoreButton MoreButton ");
    }

    //Button event handler
    public void OnClick()
    {
        Debug.Log("MoreButton OnClick ");
        switch (this._type)
        {
            case MOREBUTTON_TYPE.MORE:
                AdaptManager.Instance.SendMoreGame();
                break;
            case MOREBUTTON_TYPE.GAME:
                AdaptManager.Instance.SendReview(packageInfo);
                break;
            case MOREBUTTON_TYPE.START:
                SceneLoader.Instance.SceneLoad(MainScene.GetScenePath());
                break;
        }
    }
}
