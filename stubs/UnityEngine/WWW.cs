// Stand-in for the Unity engine's API: WWW.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	// Only file:// urls are read (at once, so isDone is true from the start); any other url gives an error.
	public class WWW : IDisposable
	{
		public string url;
		private byte[] data;
		private string failure;

		public WWW(string url)
		{
			this.url = url;
			try
			{
				if (!url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) throw new IOException("only file:// urls can be read");
				string path = Uri.UnescapeDataString(url.Substring("file://".Length));
				// "file:///C:/x" names a drive path on Windows; on other systems the leading slash stays.
				if (path.Length > 2 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
				data = File.ReadAllBytes(path);
			}
			catch (Exception e)
			{
				data = new byte[0];
				failure = "Couldn't open file " + url + ": " + e.Message;
			}
		}

		public bool isDone
		{
			get { return true; }
		}

		public string error
		{
			get { return failure; }
		}

		public byte[] bytes
		{
			get { return data; }
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(data); }
		}

		// Pixels are not decoded: a PNG only sizes the texture from its header; other data leaves it as it was.
		public void LoadImageIntoTexture(Texture2D tex)
		{
			byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
			if (tex == null || data.Length < 24) return;
			for (int i = 0; i < 8; i++) if (data[i] != signature[i]) return;
			int width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			int height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			tex.Resize(width, height);
		}

		public void Dispose() { }
	}
}
