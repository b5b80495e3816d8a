/*
 * Wraps a few SDL2 native calls in a static class. Init starts the chosen subsystems and reports
 * failure as false, after which LastError reads SDL's message text. Quit shuts SDL down. The
 * native declarations sit in NativeMethods, imported statically so the wrappers call them by bare
 * name.
 */
using System;
using System.Runtime.InteropServices;
using static SDLSharp.SDL.NativeMethods;

namespace SDLSharp;

public static class SDL
{
    [Flags]
    public enum InitFlags : uint
    {
        None = 0,
        Timer = 1 << 0,
        Audio = 1 << 4,
        Video = 1 << 5,
        Joystick = 1 << 9,
        Haptic = 1 << 12,
        GameController = 1 << 13,
        NoParachute = 1 << 20,
        /// <summary>
        /// Equals Timer|Audio|Video|Joystick|Haptic|GameController
        /// (0x1+0x10+0x20+0x200+0x1000+0x2000), leaving out NoParachute.
        /// </summary>
        Everything = 0x3231,
    }

    public static bool Init(InitFlags flags)
    {
        SDL_SetMainReady();
        // Only -1 counts as failure; any other status value returns true.
        if (SDL_Init(flags) == SDLReturn.SDL_ERROR) return false;
        return true;
    }

    public static void Quit()
    {
        SDL_Quit();
    }

    public static string LastError
    {
        get
        {
            var ptr = SDL_GetError();
            // A null pointer yields an empty string rather than null.
            if (ptr == IntPtr.Zero) return string.Empty;
            return Marshal.PtrToStringAnsi(ptr);
        }
    }

    internal static class NativeMethods
    {
        [DllImport("SDL2", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern SDLReturn SDL_Init(InitFlags flags);

        [DllImport("SDL2", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SDL_Quit();

        [DllImport("SDL2", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr SDL_GetError();

        [DllImport("SDL2", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void SDL_SetMainReady();
    }
}
