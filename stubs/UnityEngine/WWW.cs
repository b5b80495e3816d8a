// Stand-in for the Unity engine's API: WWW.
using System;
using System.IO;

namespace UnityEngine
{
	// Only file:// urls are read (at once); any other url, or a file that can't be read, gives an
	// error. Nothing is decoded.
	public class WWW
	{
		private string failure;

		public WWW(string url)
		{
			try
			{
				if (!url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) throw new IOException("only file:// urls can be read");
				string path = Uri.UnescapeDataString(url.Substring("file://".Length));
				// "file:///C:/x" names a drive path on Windows; on other systems the leading slash stays.
				if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
				File.ReadAllBytes(path);
			}
			catch (Exception e)
			{
				failure = "Couldn't open file " + url + ": " + e.Message;
			}
		}

		public string error
		{
			get { return failure; }
		}

		public void LoadImageIntoTexture(Texture2D tex)
		{
		}
	}
}
