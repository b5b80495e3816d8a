using System;
using SDLSharp;

// Starts the SDL subsystems named on the command line (default: timer), says whether SDL started
// them and, when it did not, SDL's own error text.
var flags = SDL.InitFlags.None;
foreach (var name in args.Length > 0 ? args : new[] { "timer" })
{
    if (!Enum.TryParse(name, true, out SDL.InitFlags flag))
    {
        Console.Error.WriteLine($"unknown subsystem '{name}' (timer, audio, video, joystick, haptic, gamecontroller, everything)");
        return 2;
    }
    flags |= flag;
}

bool started = SDL.Init(flags);
Console.WriteLine(started ? $"SDL started: {flags}" : $"SDL did not start {flags}: {SDL.LastError}");
SDL.Quit();
return started ? 0 : 1;
