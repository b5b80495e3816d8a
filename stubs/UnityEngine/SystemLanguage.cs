// Stand-in for the Unity engine's API: SystemLanguage.
namespace UnityEngine
{
	public enum SystemLanguage
	{
		Dutch = 9,
		English = 10,
		French = 14,
		German = 15,
		Russian = 30
	}
}
