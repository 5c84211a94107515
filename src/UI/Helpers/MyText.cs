/*
 * A Text that a button sets its title on.
 */
using UnityEngine.UI;

namespace UI.Helpers
{
    public class MyText : Text
    {
        public void SetText(string value)
        {
            text = value;
        }
    }
}
