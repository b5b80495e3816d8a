using System.Runtime.InteropServices;
using SDLSharp;
using Xunit;

public class SdlTests
{
	// SDL reads its driver choice from the native environment, which Environment.SetEnvironmentVariable does not change on Linux.
	[DllImport("libc")] static extern int setenv(string name, string value, int overwrite);
	[DllImport("libc")] static extern int unsetenv(string name);

	[Fact]
	public void InitTimerThenQuitSucceeds()
	{
		Assert.True(SDL.Init(SDL.InitFlags.Timer));
		SDL.Quit();
	}

	[Fact]
	public void FailingInitReturnsFalseWithSdlErrorText()
	{
		setenv("SDL_VIDEODRIVER", "none", 1);
		try
		{
			Assert.False(SDL.Init(SDL.InitFlags.Video));
			Assert.NotEqual(string.Empty, SDL.LastError);
		}
		finally
		{
			unsetenv("SDL_VIDEODRIVER");
			SDL.Quit();
		}
	}
}
