// Stand-in for the Unity engine's API: AnimationState.
namespace UnityEngine
{
	// Playing is worked out from Time.time when asked: a state runs from the moment it was
	// started at its speed; a state that does not loop stops and rewinds once it passes the clip's end.
	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public int layer;
		public float weight;
		public WrapMode wrapMode = WrapMode.Default;
		internal Animation owner;
		private bool on;
		private float anchor;
		private float timeAtAnchor;
		private float rate = 1f;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			this.owner = owner;
			this.clip = clip;
			this.name = name;
			if (clip != null) wrapMode = clip.wrapMode;
		}

		internal AnimationState(Animation owner, AnimationState source)
		{
			this.owner = owner;
			name = source.name;
			clip = source.clip;
			layer = source.layer;
			weight = source.weight;
			wrapMode = source.wrapMode;
			on = source.on;
			anchor = source.anchor;
			timeAtAnchor = source.timeAtAnchor;
			rate = source.rate;
		}

		public float length
		{
			get { return clip != null ? clip.length : 0f; }
		}

		public bool enabled
		{
			get { Settle(); return on; }
			set
			{
				float t = time;
				on = value;
				timeAtAnchor = t;
				anchor = Time.time;
			}
		}

		public float speed
		{
			get { return rate; }
			set
			{
				float t = time;
				rate = value;
				timeAtAnchor = t;
				anchor = Mathf.Max(anchor, Time.time);
			}
		}

		public float time
		{
			get
			{
				Settle();
				return on ? timeAtAnchor + Mathf.Max(0f, Time.time - anchor) * rate : timeAtAnchor;
			}
			set
			{
				Settle();
				timeAtAnchor = value;
				anchor = Mathf.Max(anchor, Time.time);
			}
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
		}

		// Nothing is animated, so the bones a state would animate are not kept.
		public void AddMixingTransform(Transform mix, bool recursive = true)
		{
		}

		public void RemoveMixingTransform(Transform mix)
		{
		}

		internal WrapMode EffectiveWrapMode
		{
			get
			{
				if (wrapMode != WrapMode.Default) return wrapMode;
				if (owner != null && owner.wrapMode != WrapMode.Default) return owner.wrapMode;
				return WrapMode.Once;
			}
		}

		// Enabled and already started (a queued state waits for its start time).
		internal bool Running
		{
			get { Settle(); return on && Time.time >= anchor; }
		}

		// Seconds until the state stops by itself; infinite for a looping one.
		internal float Remaining
		{
			get
			{
				if (!Running) return 0f;
				WrapMode w = EffectiveWrapMode;
				if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever || rate == 0f) return float.PositiveInfinity;
				return rate > 0f ? (length - time) / rate : time / -rate;
			}
		}

		internal void Start(float startTime)
		{
			on = true;
			timeAtAnchor = 0f;
			anchor = startTime;
			weight = 1f;
		}

		internal void Halt()
		{
			on = false;
			timeAtAnchor = 0f;
			anchor = Time.time;
		}

		private void Settle()
		{
			if (!on) return;
			WrapMode w = EffectiveWrapMode;
			if (w == WrapMode.Loop || w == WrapMode.PingPong || w == WrapMode.ClampForever) return;
			float t = timeAtAnchor + Mathf.Max(0f, Time.time - anchor) * rate;
			if (Time.time >= anchor && ((rate >= 0f && t >= length) || (rate < 0f && t <= 0f))) Halt();
		}
	}
}
