// Stand-in for the Unity engine's API: TextAsset.
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] m_Bytes = new byte[0];

		public byte[] bytes
		{
			get { return m_Bytes; }
		}

		public string text
		{
			get { return new StreamReader(new MemoryStream(m_Bytes), true).ReadToEnd(); }
		}
	}
}
