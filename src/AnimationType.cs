/*
 * Names three animation states: Run, Jump and Idle.
 */
namespace Avatar_3D_Adventure
{
    public enum AnimationType
    {
        Run,
        Jump,
        Idle
    }
}
