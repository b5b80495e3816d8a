// Stand-in for the Unity engine's API: Animation.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public WrapMode wrapMode = WrapMode.Default;
		private List<AnimationState> stateList = new List<AnimationState>();
		// The component the states in stateList belong to; a copy whose field copy still names
		// another component takes its own copies of the states on first use.
		private Animation statesOwner;

		private List<AnimationState> States
		{
			get
			{
				if (statesOwner != this)
				{
					List<AnimationState> copies = new List<AnimationState>();
					foreach (AnimationState s in stateList) copies.Add(new AnimationState(this, s));
					stateList = copies;
					statesOwner = this;
				}
				return stateList;
			}
		}

		public AnimationState this[string name]
		{
			get { return Find(name); }
		}

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in States) if (s.Running) return true;
				return false;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState existing = Find(newName);
			if (existing != null) States.Remove(existing);
			States.Add(new AnimationState(this, clip, newName));
		}

		public AnimationClip GetClip(string name)
		{
			AnimationState s = Find(name);
			return s != null ? s.clip : null;
		}

		public bool IsPlaying(string name)
		{
			AnimationState s = Find(name);
			return s != null && s.Running;
		}

		// Plays the default clip.
		public bool Play()
		{
			if (clip == null) return false;
			if (Find(clip.name) == null) AddClip(clip, clip.name);
			return Play(clip.name, PlayMode.StopSameLayer);
		}

		public bool Play(string animation)
		{
			return Play(animation, PlayMode.StopSameLayer);
		}

		// Stops the others (in the state's layer, or all), and starts the state unless it is already playing.
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState state = Find(animation);
			if (state == null) return false;
			StopOthers(state, mode);
			if (!state.Running) state.Start(Time.time);
			state.weight = 1f;
			return true;
		}

		// Without blending, a cross-fade is a Play.
		public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
		{
			Play(animation, mode);
		}

		// Starts the state once every other playing state has stopped.
		public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState state = Find(animation);
			if (state == null) return null;
			float wait = 0f;
			foreach (AnimationState s in States)
				if (s != state) wait = Mathf.Max(wait, s.Remaining);
			state.Start(Time.time + wait);
			return state;
		}

		public void Stop()
		{
			foreach (AnimationState s in States) s.Halt();
		}

		public void Stop(string name)
		{
			AnimationState s = Find(name);
			if (s != null) s.Halt();
		}

		public IEnumerator GetEnumerator()
		{
			return new List<AnimationState>(States).GetEnumerator();
		}

		private AnimationState Find(string name)
		{
			foreach (AnimationState s in States) if (s.name == name) return s;
			return null;
		}

		private void StopOthers(AnimationState state, PlayMode mode)
		{
			foreach (AnimationState s in States)
				if (s != state && (mode == PlayMode.StopAll || s.layer == state.layer)) s.Halt();
		}
	}
}
