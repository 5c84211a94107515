/*
 * The reference resolution the UI is laid out in.
 */
namespace Consts
{
    public class Res
    {
        public const float Width = 1280f;
        public const float Height = 720f;
    }
}
