// This machine has no Windows key hook: AllowWindowsKey only keeps the flag, and Init does nothing.

/// <summary>
/// Blocking of the Windows key while playing, switched by Game.BlockWindowsKey.
/// </summary>
public static class WindowsHacks
{
    static bool windowsKeyAllowed = true;

    public static void Init()
    {
    }

    public static void AllowWindowsKey(bool allow)
    {
        windowsKeyAllowed = allow;
    }
}
