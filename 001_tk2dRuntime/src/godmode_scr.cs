/// <summary>
/// Debug flag: when set, bullets do 100 times their damage.
/// </summary>
public static class godmode_scr
{
    public static bool superDamage;
}
