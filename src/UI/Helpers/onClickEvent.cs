/*
 * The click event of MyButton.
 */
using UnityEngine.Events;

namespace UI.Helpers
{
    [System.Serializable]
    public class onClickEvent : UnityEvent
    {
    }
}
