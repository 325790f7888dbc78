// Stands in for the engine's sound and animation playback: named placeholder clips that "play" for their length.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public AudioClip(string name, float length = 1f)
		{
			this.name = name;
			this.length = length;
		}

		public float length { get; private set; }
	}

	// Playing prints "sound: <clip name>".
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		float m_End = float.NegativeInfinity;

		// Until the clip's length (at this pitch) has passed, or Stop.
		public bool isPlaying { get { return Time.time < m_End; } }

		public void Play()
		{
			if (clip == null) return;
			Console.WriteLine("sound: " + clip.name);
			m_End = pitch != 0 ? Time.time + clip.length / Mathf.Abs(pitch) : float.PositiveInfinity;
		}

		public void Stop() { m_End = float.NegativeInfinity; }

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
		{
			if (clip != null) Console.WriteLine("sound: " + clip.name);
		}
	}

	public sealed class AnimationClip : Object
	{
		public AnimationClip(string name, float length = 1f)
		{
			this.name = name;
			this.length = length;
		}

		public float length { get; private set; }
	}

	public sealed class Animation : Behaviour
	{
		public string lastPlayed; // the name of the clip last played
		readonly List<AnimationClip> m_Clips = new List<AnimationClip>(); // every clip it was given, for Play(name)
		AnimationClip m_Clip;
		float m_End = float.NegativeInfinity;

		// The default clip.
		public AnimationClip clip
		{
			get { return m_Clip; }
			set
			{
				m_Clip = value;
				if (value != null && !m_Clips.Contains(value)) m_Clips.Add(value);
			}
		}

		public bool isPlaying { get { return Time.time < m_End; } }

		public bool Play() { return PlayClip(m_Clip); }

		// False when it has no clip of that name.
		public bool Play(string animation) { return PlayClip(m_Clips.Find(c => c != null && c.name == animation)); }

		bool PlayClip(AnimationClip c)
		{
			if (c == null) return false;
			lastPlayed = c.name;
			m_End = Time.time + c.length;
			return true;
		}
	}
}
