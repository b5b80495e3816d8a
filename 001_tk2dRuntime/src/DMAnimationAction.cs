/*
 * Plays a named animation once on activation and saves that it played; on start, a saved flag
 * replays the clip from its end so the object shows its finished pose.
 */
using UnityEngine;
public class DMAnimationAction : DMObjectAction {

	public string animationToPlay;

	public override void activateThis(bool beenHit)
	{
		// Activation is ignored while any clip is still playing.
		if (!animation.isPlaying) {
			animation.Play(animationToPlay);
			Save();
		}
	}

	public override void Starting()
	{
		base.Starting();
		Load();
	}


	void Load()
	{
		bool alreadyActivated;
		if (WorldState.Instance.GetBoolState(CreateId(), out alreadyActivated))
		{
			if (alreadyActivated)
			{
				animation[animationToPlay].normalizedTime = 1;
				animation.Play(animationToPlay);
			}
		}
	}

	void Save()
	{
		WorldState.Instance.SaveBoolState(CreateId(), true);
	}

	string CreateId()
	{
		return utils.CombineIds(BaseId, "DMAnimationAction", "played");
	}
}
