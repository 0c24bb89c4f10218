/*
 * Lists three game modes as named values: Load, Attack and BreakTime.
 */
namespace Avatar_3D_Adventure
{
    public enum GameMode
    {
        Load,
        Attack,
        BreakTime
    }
}
