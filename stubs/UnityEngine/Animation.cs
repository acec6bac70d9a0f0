// Stand-in for the Unity engine, which cannot run here: only what this project calls.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// The state changes when a crossfade ends. A state with a length returns to the default state
	/// once it has played that long at the animator's speed; a state with a root motion moves the
	/// object by it, per second at speed 1.
	/// </summary>
	public class Animator : Behaviour
	{
		public float speed = 1;

		// Scene data, as the animator controller holds it.
		public string defaultState;
		public Dictionary<string, float> lengths = new Dictionary<string, float>();
		public Dictionary<string, Vector3> rootMotions = new Dictionary<string, Vector3>();

		string state;
		string nextState;
		float fadeLeft;
		float stateTime;

		public void CrossFade(string stateName, float duration)
		{
			nextState = stateName;
			fadeLeft = duration;
			if (duration <= 0)
			{
				EndFade();
			}
		}

		void EndFade()
		{
			state = nextState;
			nextState = null;
			stateTime = 0;
		}

		/// <summary>Ends the playback of recorded frames; outside that mode there is nothing to stop.</summary>
		public void StopPlayback()
		{
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state ?? defaultState);

		public bool IsInTransition(int layerIndex) => nextState != null;

		internal void Move()
		{
			state = state ?? defaultState;
			if (nextState != null && (fadeLeft -= Time.deltaTime) <= 0)
			{
				EndFade();
			}
			stateTime += speed * Time.deltaTime;
			if (lengths.TryGetValue(state, out float length) && stateTime >= length)
			{
				state = defaultState;
				stateTime = 0;
			}
			if (rootMotions.TryGetValue(state, out Vector3 motion))
			{
				transform.position += transform.rotation * motion * (speed * Time.deltaTime);
			}
		}
	}

	public struct AnimatorStateInfo
	{
		readonly string state;

		internal AnimatorStateInfo(string state)
		{
			this.state = state;
		}

		public bool IsName(string name) => state == name;
	}

	/// <summary>The legacy clip player: a clip plays from Play or CrossFade until Stop.</summary>
	public class Animation : Behaviour
	{
		string clip;

		public bool isPlaying => clip != null;

		public bool IsPlaying(string animation) => clip == animation;

		public bool Play(string animation)
		{
			clip = animation;
			return true;
		}

		public void CrossFade(string animation, float fadeLength) => clip = animation;

		public void Stop() => clip = null;
	}
}
