// This machine has no Windows key hook: Init and AllowWindowsKey do nothing.

/// <summary>
/// Blocking of the Windows key while playing, switched by Game.BlockWindowsKey.
/// </summary>
public static class WindowsHacks
{
    public static void Init()
    {
    }

    public static void AllowWindowsKey(bool allow)
    {
    }
}
