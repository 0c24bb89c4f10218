/*
 * Names four weapon kinds: Normal, Rapid, Spread and Splash.
 */
namespace Avatar_3D_Adventure
{
    public enum WeaponType
    {
        Normal,
        Rapid,
        Spread,
        Splash
    }
}
