// Stand-in for the Unity engine: Animation, AnimationState, AnimationClip, Animator and curves; clips carry no data, so time runs and nothing moves.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8,
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4,
	}

	public enum QueueMode
	{
		CompleteOthers = 0,
		PlayNow = 2,
	}

	public enum AnimationCullingType
	{
		AlwaysAnimate = 0,
		BasedOnRenderers = 1,
	}

	public class AnimationClip : Object
	{
		// a clip with no data: length 0 unless set
		public float length { get; set; }
		public float frameRate { get; set; } = 60f;
		public WrapMode wrapMode { get; set; }
	}

	public class AnimationState
	{
		internal bool m_playing;

		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float weight { get; set; }
		public bool enabled { get; set; }
		public WrapMode wrapMode { get; set; }

		public float length
		{
			get { return clip != null ? clip.length : 0f; }
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 1f; }
			set { time = value * length; }
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> m_states = new List<AnimationState>();
		readonly Queue<string> m_queue = new Queue<string>();

		AnimationClip m_clip;

		// on a placeholder (its scene or prefab, which held the clip, is not here) a blank clip named after the object
		public AnimationClip clip
		{
			get
			{
				if (m_clip == null && gameObject != null && gameObject.m_placeholder) m_clip = new AnimationClip { name = gameObject.name };
				return m_clip;
			}
			set { m_clip = value; }
		}
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public AnimationCullingType cullingType { get; set; }

		// a state for any name (the clips are not here); an unknown name gets an empty clip
		public AnimationState this[string name]
		{
			// Unity gives null for a name with no state; this stub makes a state and keeps it.
			get { return State(name); }
		}

		AnimationState State(string name)
		{
			foreach (AnimationState s in m_states)
			{
				if (s.name == name) return s;
			}
			AnimationClip c = clip != null && clip.name == name ? clip : new AnimationClip { name = name, length = Engine.s_clipLengths.GetValueOrDefault(name) };
			AnimationState state = new AnimationState { name = name, clip = c, wrapMode = c.wrapMode };
			m_states.Add(state);
			return state;
		}

		public IEnumerator GetEnumerator()
		{
			return new List<AnimationState>(m_states).GetEnumerator();
		}

		internal void CopyFrom(Animation source)
		{
			clip = source.clip;
			playAutomatically = source.playAutomatically;
			wrapMode = source.wrapMode;
			cullingType = source.cullingType;
			foreach (AnimationState s in source.m_states)
			{
				m_states.Add(new AnimationState { name = s.name, clip = s.clip, speed = s.speed, wrapMode = s.wrapMode });
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			m_states.RemoveAll(s => s.name == newName);
			m_states.Add(new AnimationState { name = newName, clip = clip, wrapMode = clip != null ? clip.wrapMode : WrapMode.Default });
		}

		public bool isPlaying
		{
			get { return m_states.Exists(s => s.m_playing); }
		}

		public bool IsPlaying(string name)
		{
			return m_states.Exists(s => s.name == name && s.m_playing);
		}

		public bool Play()
		{
			if (clip == null) return false;
			return Play(clip.name);
		}

		public bool Play(string animation)
		{
			return Play(animation, PlayMode.StopSameLayer);
		}

		public bool Play(PlayMode mode)
		{
			return Play();
		}

		/// <summary>
		/// The mode is ignored and every state stops, unlike Unity, where StopSameLayer stops only
		/// that layer. The result is always true, where Unity gives false for an animation it
		/// cannot play.
		/// </summary>
		public bool Play(string animation, PlayMode mode)
		{
			m_queue.Clear();
			foreach (AnimationState s in m_states) s.m_playing = false;
			AnimationState state = State(animation);
			state.time = 0f;
			state.enabled = true;
			state.weight = 1f;
			state.m_playing = true;
			return true;
		}

		/// <summary>
		/// Unlike Unity, which fades over fadeLength (0.3 seconds by default), each CrossFade here
		/// starts the animation at once, as Play does.
		/// </summary>
		public void CrossFade(string animation)
		{
			Play(animation);
		}

		public void CrossFade(string animation, float fadeLength)
		{
			Play(animation);
		}

		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			Play(animation);
		}

		public AnimationState PlayQueued(string animation)
		{
			if (isPlaying) m_queue.Enqueue(animation);
			else Play(animation);
			return State(animation);
		}

		public void Stop()
		{
			m_queue.Clear();
			foreach (AnimationState s in m_states)
			{
				s.m_playing = false;
				s.enabled = false;
				s.time = 0f;
			}
		}

		public void Stop(string name)
		{
			AnimationState s = State(name);
			s.m_playing = false;
			s.enabled = false;
			s.time = 0f;
		}

		public void Rewind()
		{
			foreach (AnimationState s in m_states) s.time = 0f;
		}

		// nothing to pose
		public void Sample()
		{
		}

		// each frame: playing states move on; a clip that is not looping ends at its length
		internal void Advance(float deltaTime)
		{
			foreach (AnimationState s in m_states.ToArray())
			{
				if (!s.m_playing) continue;
				s.time += deltaTime * s.speed;
				WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
				if (mode == WrapMode.Loop || mode == WrapMode.PingPong || mode == WrapMode.ClampForever) continue;
				if (s.time >= s.length)
				{
					s.m_playing = false;
					s.enabled = false;
					s.time = 0f;
					if (m_queue.Count > 0) Play(m_queue.Dequeue());
				}
			}
		}
	}

	// the Mecanim controller: keeps the triggers set
	public class Animator : Behaviour
	{
		internal readonly HashSet<string> m_triggers = new HashSet<string>();

		public float speed { get; set; } = 1f;

		// the events that the clip a trigger starts sends (Host.RegisterAnimatorEvents), still to come, and the clip's time
		Queue<(float time, string method, string arg)> m_events;
		float m_time;

		public void SetTrigger(string name)
		{
			m_triggers.Add(name);
			if (Engine.s_animatorEvents.TryGetValue(name, out var events))
			{
				m_events = new Queue<(float, string, string)>(events);
				m_time = 0f;
			}
		}

		// each frame: the events whose time has come go to the scripts on the object and above it (the script whose
		// field holds the placeholder animator is its parent)
		internal void Advance(float deltaTime)
		{
			if (m_events == null) return;
			m_time += deltaTime * speed;
			while (m_events.Count > 0 && m_events.Peek().time <= m_time)
			{
				var e = m_events.Dequeue();
				gameObject.SendMessageUpwards(e.method, e.arg, SendMessageOptions.DontRequireReceiver);
			}
		}

		public void ResetTrigger(string name)
		{
			m_triggers.Remove(name);
		}

		/// <summary>
		/// Unity rebinds the animated properties and meshes; this stub only clears the triggers
		/// that are set.
		/// </summary>
		public void Rebind()
		{
			m_triggers.Clear();
		}
	}

	public struct Keyframe
	{
		public float time { get; set; }
		public float value { get; set; }
		public float inTangent { get; set; }
		public float outTangent { get; set; }

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
			inTangent = 0f;
			outTangent = 0f;
		}

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}

	public class AnimationCurve
	{
		readonly List<Keyframe> m_keys = new List<Keyframe>();

		public WrapMode preWrapMode { get; set; }
		public WrapMode postWrapMode { get; set; }

		public AnimationCurve(params Keyframe[] keys)
		{
			foreach (Keyframe k in keys) AddKey(k);
		}

		public Keyframe[] keys
		{
			get { return m_keys.ToArray(); }
			set
			{
				m_keys.Clear();
				foreach (Keyframe k in value) AddKey(k);
			}
		}

		public int length
		{
			get { return m_keys.Count; }
		}

		public int AddKey(Keyframe key)
		{
			// Unity refuses a key at a time that already has one and gives -1; this stub inserts
			// the duplicate.
			int i = 0;
			while (i < m_keys.Count && m_keys[i].time < key.time) i++;
			m_keys.Insert(i, key);
			return i;
		}

		public int AddKey(float time, float value)
		{
			return AddKey(new Keyframe(time, value));
		}

		// Hermite interpolation between the keys around the time, as the engine does
		public float Evaluate(float time)
		{
			if (m_keys.Count == 0) return 0f;
			// Outside the first and last keys the value holds at the end key, whatever preWrapMode
			// and postWrapMode say, unlike Unity, which loops or ping-pongs there.
			if (time <= m_keys[0].time) return m_keys[0].value;
			Keyframe last = m_keys[m_keys.Count - 1];
			if (time >= last.time) return last.value;
			int i = 1;
			while (m_keys[i].time < time) i++;
			Keyframe a = m_keys[i - 1];
			Keyframe b = m_keys[i];
			float dt = b.time - a.time;
			float t = (time - a.time) / dt;
			float t2 = t * t;
			float t3 = t2 * t;
			float h00 = 2f * t3 - 3f * t2 + 1f;
			float h10 = t3 - 2f * t2 + t;
			float h01 = -2f * t3 + 3f * t2;
			float h11 = t3 - t2;
			return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
		}
	}
}
