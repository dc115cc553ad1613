// Stand-in for Unity's UnityEngine (not rebuilt): the time-based parts (animation states, audio, particles) that the scripts wait on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	interface ITicking
	{
		void Tick(float dt);
	}

	public class AnimationClip : Object
	{
		public float length { get; set; }
		public float frameRate = 30;
	}

	public class AnimationState
	{
		internal bool playing;
		public AnimationClip clip;
		public string name;
		public float time;
		public float speed = 1;
		public float weight = 1;
		public bool enabled { get { return playing; } set { playing = value; } }
		public float length { get { return clip.length; } }
		public float normalizedTime
		{
			get { return length > 0 ? time / length : 0; }
			set { time = value * length; }
		}
		public float normalizedSpeed
		{
			get { return length > 0 ? speed / length : 0; }
			set { speed = value * length; }
		}
	}

	public class Animation : Behaviour, ITicking, IEnumerable
	{
		public IEnumerator GetEnumerator() { return states.ToList().GetEnumerator(); }
		List<AnimationState> states = new List<AnimationState>();
		public AnimationClip clip;
		public bool playAutomatically = true;

		/// <summary>Clips set in the inspector; the host lists them here before the scene starts.</summary>
		public AnimationClip[] Clips
		{
			set { foreach(AnimationClip c in value) AddClip(c, c.name); if(clip == null && value.Length > 0) clip = value[0]; }
		}

		public AnimationState this[string name] { get { return states.FirstOrDefault(s => s.name == name); } }
		public void AddClip(AnimationClip c, string name)
		{
			if(this[name] == null) states.Add(new AnimationState { clip = c, name = name });
		}
		public int GetClipCount() { return states.Count; }

		public bool isPlaying { get { return states.Any(s => s.playing); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.playing; }

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string name)
		{
			AnimationState s = this[name];
			if(s == null)
			{
				Debug.LogError("The animation state " + name + " could not be played because it couldn't be found!");
				return false;
			}
			foreach(AnimationState o in states) if(o != s) o.playing = false;
			s.playing = true;
			return true;
		}
		public void Stop()
		{
			foreach(AnimationState s in states) { s.playing = false; s.time = 0; }
		}
		public void Stop(string name)
		{
			AnimationState s = this[name];
			if(s != null) { s.playing = false; s.time = 0; }
		}

		void ITicking.Tick(float dt)
		{
			foreach(AnimationState s in states)
			{
				if(!s.playing) continue;
				s.time += s.speed * dt;
				// Every state stops and rewinds when it reaches its end, since this stub has no
				// wrap mode, unlike Unity, where a clip set to loop or clamp keeps playing or
				// holds its last frame.
				if((s.speed > 0 && s.time >= s.length) || (s.speed < 0 && s.time <= 0))
				{
					s.playing = false;
					s.time = 0;
				}
			}
		}
	}

	public class AudioClip : Object
	{
		public float length { get; set; }
		public int frequency;
		public int channels;

		internal static AudioClip FromWav(byte[] data)
		{
			int channels = BitConverter.ToInt16(data, 22), rate = BitConverter.ToInt32(data, 24), bits = BitConverter.ToInt16(data, 34);
			int at = 12, size = 0;
			while(at + 8 <= data.Length)
			{
				string id = System.Text.Encoding.ASCII.GetString(data, at, 4);
				int len = BitConverter.ToInt32(data, at + 4);
				if(id == "data") { size = Math.Min(len, data.Length - at - 8); break; }
				at += 8 + len + (len & 1);
			}
			return new AudioClip { channels = channels, frequency = rate, length = (float)size / (channels * bits / 8) / rate };
		}
	}

	public class AudioSource : Behaviour, ITicking
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1;
		public float pitch = 1;
		public bool playOnAwake = true;
		public bool bypassEffects;
		public float time;
		bool playing;

		public bool isPlaying { get { return playing && enabled; } }
		public void Play()
		{
			if(clip == null) return;
			playing = true;
			time = 0;
		}
		public void Stop() { playing = false; time = 0; }
		public void Pause() { playing = false; }

		void ITicking.Tick(float dt)
		{
			if(!playing || !enabled) return;
			time += dt;
			if(time >= clip.length)
			{
				if(loop) time = clip.length > 0 ? time % clip.length : 0;
				else Stop();
			}
		}
	}

	public class ParticleSystem : Component, ITicking
	{
		public float duration = 5;
		public bool loop;
		public bool enableEmission = true;
		public int particleCount { get; private set; }
		float age = -1;

		public bool isPlaying { get { return age >= 0; } }
		public void Play() { age = 0; }
		public void Stop() { age = -1; }
		public void Emit(int count) { particleCount += count; }

		void ITicking.Tick(float dt)
		{
			if(age < 0) return;
			age += dt;
			// The count rises by one per tick while emission is on, unlike Unity, which emits at
			// the set rate and lets each particle live out its own lifetime.
			if(enableEmission) particleCount++;
			if(age >= duration)
			{
				if(loop) age = 0;
				else { age = -1; particleCount = 0; }
			}
		}
	}
}
