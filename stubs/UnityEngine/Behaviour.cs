// Stand-in for the Unity engine's API: Behaviour.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		private bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				EnabledChanged();
			}
		}

		internal virtual void EnabledChanged()
		{
		}
	}
}
