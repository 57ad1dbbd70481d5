/*
 * Names three motion kinds for the motion library: Move, To, From.
 */
namespace MotionLibrary
{
    public enum MotionType
    {
        Move,
        To,
        From
    }
}
