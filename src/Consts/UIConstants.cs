/*
 * Shared UI values: depth offset and Resources paths for button sounds.
 */
namespace Consts
{
    public class UIConstants
    {
        public const int DepthOffset = 3;

        public const string DefaultButtonSound = "Sounds/SFX/Sn5";
        public const string CancelButtonSound = "Sounds/SFX/Sn6";
    }
}
