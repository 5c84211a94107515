/*
 * Implements a selectable UI button that raises a serializable click event on pointer click or
 * submit, plays click and hover sounds through SpawnerSFX, swaps between a stored static sprite
 * and an optional hover sprite, and plays a short shrink-and-restore scale tween on pointer down
 * and up. Awake captures the image's starting sprite. Start then removes any standard Button on
 * the same object, resolves the default click sound and fills the child text with title. Missing
 * clips fall back to assets loaded from the Resources paths in UIConstants.
 */
using Consts;
using DG.Tweening;
using UI.Helpers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Extentions
{
    [RequireComponent(typeof(Image))]
    public class MyButton : Selectable, IPointerClickHandler, ISubmitHandler
    {
        #region Variables

        // Event delegates triggered on click.
        [SerializeField]
        public onClickEvent onClick = new onClickEvent();
        public bool scaleOnClick = true;
        public bool setHoverSprite = false;
        public bool useLongClick = false;
        public bool playHoverSound = true;
        public bool playClickSound = true;
        public Sprite hoverSprite;
        /// <summary>
        /// Shown by the child MyText: OnValidate writes it in the editor, and Start writes it only
        /// when no text reference was serialized.
        /// </summary>
        public string title;

        [SerializeField] private AudioSource audioToPlayOnClick;
        [SerializeField] private AudioSource audioToPlayOnHover;

        [SerializeField] private MyText text;
        private Sprite staticSprite;
        //---------Scale
        [SerializeField] private float scaleDuration = 0.05f;
        /// <summary>
        /// scale is recomputed as 1 - delta before each tween, and Awake resets delta to 0.1, so a
        /// press shrinks the button to 0.9.
        /// </summary>
        [SerializeField] private float scale, delta;
        private bool fireScale = false;
        /// <summary>
        /// After the first pointer click sets played, further scale tweens are skipped, but the
        /// click event still fires every time.
        /// </summary>
        public bool fireOnlyOnce = false;
        public bool played = false;

        /// <summary>
        /// Picks the click sound: normal plays the assigned or default clip, back plays none, and
        /// cancel or any other value loads the cancel sound.
        /// </summary>
        [SerializeField] private clickType typeOnClick = clickType.NORMAL_CLICK;

        public enum clickType
        {
            NORMAL_CLICK = 1,
            IS_BACK = 2,
            IS_CANCEL = 3
        }

        #endregion

        #region Mono

        protected override void Awake()
        {
            base.Awake();
            // Runs before Start, so the sprite shown at load is captured as staticSprite before
            // any hover swap.
            initStatics();
        }

        void Start()
        {
            safteyCheck();
            // OnValidate may have left the hover sprite on the image in edit mode, so the captured
            // sprite is put back here; without hover swapping the hover sprite is cleared.
            if (setHoverSprite)
                targetGraphic.GetComponent<Image>().sprite = staticSprite;
            else
                hoverSprite = null;

            hover = false;
            setText();
        }

        protected virtual void OnValidate()
        {
            if (!Application.isPlaying && hoverSprite != null)
                base.targetGraphic.GetComponent<Image>().sprite = hoverSprite;
            if (text == null)
                text = gameObject.GetComponentInChildren<MyText>();
            if (text != null)
                text.SetText(title);
        }

        #endregion

        #region CLick logic

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!IsInteractable())
                return;

            // The default clip is loaded only when none is assigned and then stays cached in the
            // field for later clicks.
            audioToPlayOnClick ??= Resources.Load<AudioSource>(UIConstants.DefaultButtonSound);

            switch (typeOnClick)
            {
                case clickType.NORMAL_CLICK:
                    if (audioToPlayOnClick != null && playClickSound)
                        SpawnerSFX.SpawnAudio(audioToPlayOnClick);
                    onClick.Invoke();
                    break;
                case clickType.IS_BACK:
                    onClick.Invoke();
                    break;
                default:
                    // This overwrites the cached click clip, so the cancel sound stays assigned
                    // afterwards.
                    audioToPlayOnClick = Resources.Load<AudioSource>(UIConstants.CancelButtonSound);
                    if (audioToPlayOnClick != null && playClickSound)
                        SpawnerSFX.SpawnAudio(audioToPlayOnClick);
                    onClick.Invoke();
                    break;
            }

            if (fireOnlyOnce)
                played = true;
        }

        /// <summary>
        /// Trigger the OnClick event when submit key (return...) pressed.
        /// </summary>
        /// <param name="eventData"></param>
        public void OnSubmit(BaseEventData eventData)
        {
            if (!IsInteractable())
                return;
            // Submit invokes the event with no sound and no scale tween.
            onClick.Invoke();
        }

        #endregion

        #region Animation logic

        protected override void OnDisable()
        {
            base.OnDisable();
            if (fireScale) fireScaleAnimation();
        }

        private void initStatics()
        {
            // defaults
            delta = 0.1f; // delta to find smallest and  larges scale    

            if (targetGraphic != null)
            {
                // Forced on so the image receives the pointer events that drive this component.
                targetGraphic.raycastTarget = true;

                staticSprite = targetGraphic.GetComponent<Image>().sprite;
            }
            if (text != null)
            {
                delta = 0.1f;
            }
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            base.OnPointerUp(eventData);
            if (IsActive() && interactable)
                fireScaleAnimation();
        }

        /// <summary>
        /// Press and release both start a tween, so a full click shrinks and restores the button
        /// twice.
        /// </summary>
        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            if (IsActive() && interactable)
                fireScaleAnimation();
        }

        #endregion

        #region Hover logic

        bool hover = false;

        /// <summary>
        /// What to do when the pointer goes over our button.
        /// </summary>
        /// <param name="eventData"></param>
        public override void OnPointerEnter(PointerEventData eventData)
        {
            if (!IsInteractable())
            {
                return;
            }

            if (setHoverSprite)
                base.targetGraphic.GetComponent<Image>().sprite = hoverSprite;
            hover = true;
            // Start turns playHoverSound off when no hover clip was assigned, so this fallback
            // plays only if playHoverSound is enabled again later.
            audioToPlayOnHover ??= Resources.Load<AudioSource>(UIConstants.DefaultButtonSound);
            if (audioToPlayOnHover != null && playHoverSound)
                SpawnerSFX.SpawnAudio(audioToPlayOnHover);
        }

        /// <summary>
        /// What to do when the pointer leaves our button.
        /// </summary>
        /// <param name="eventData"></param>
        public override void OnPointerExit(PointerEventData eventData)
        {
            // Nothing is restored when the enter handler returned early because the button was not
            // interactable.
            if (!hover)
                return;

            if (setHoverSprite)
                targetGraphic.GetComponent<Image>().sprite = staticSprite;
            hover = false;
        }

        #endregion

        #region Utils

        void safteyCheck()
        {
            var btn = gameObject.GetComponent<Button>();
            // A standard Button on the same object is destroyed immediately so only this component
            // responds to clicks.
            if (btn)
                DestroyImmediate(btn); // can cause crash
            audioToPlayOnClick ??= Resources.Load<AudioSource>(UIConstants.DefaultButtonSound);
            // Checked once at Start; hover gets no Resources fallback here, so an unassigned hover
            // clip disables hover sound.
            if (audioToPlayOnClick == null)
                playClickSound = false;
            if (audioToPlayOnHover == null)
                playHoverSound = false;
        }

        bool setText()
        {
            // Looks up and fills the child text only when none was serialized, and returns true
            // only when one is found.
            if (text == null)
                if (text = gameObject.GetComponentInChildren<MyText>())
                {
                    text.SetText(title);
                    return true;
                }
                else
                    return false;
            else
                return false;
        }

        void fireScaleAnimation()
        {
            // With scaling off or the object inactive, no tween starts and fireScale is cleared.
            if (!scaleOnClick || gameObject == null || !gameObject.activeInHierarchy)
            {
                if (fireScale)
                    fireScale = false;
                return;
            }
            if (fireOnlyOnce && played)
                return;

            scale = 1f - delta;

            // SetUpdate(true) runs on unscaled time, so the tween plays even when Time.timeScale
            // is 0; with the defaults it goes 1 to 0.9 to 1 in two 0.05-second steps.
            gameObject.transform.DOScale(scale, scaleDuration).SetUpdate(true).OnComplete(() =>
            {
                gameObject.transform.DOScale(1f, scaleDuration).SetUpdate(true).OnComplete(() =>
                {
                    fireScale = false;
                });
            });
        }

        #endregion
    }
}
