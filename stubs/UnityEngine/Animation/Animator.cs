// Stand-in for the Unity engine: UnityEngine.Animator without a controller asset. It keeps its parameters
// (floats, ints, bools, triggers) and the state set by Play; it moves nothing. A trigger stays set until
// ResetTrigger, since no transition consumes it. The Host may attach StateMachineBehaviours with
// AddBehaviour (Unity takes them from the controller asset): Play calls their OnStateExit/OnStateEnter, and
// while the Animator is enabled and active they get OnStateUpdate every frame.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private static readonly List<Animator> s_pWithBehaviours = new List<Animator>();
		private static bool s_bTicking;

		private Dictionary<int, float> m_pFloats;
		private Dictionary<int, int> m_pInts;
		private Dictionary<int, bool> m_pBools;
		[SerializeField]
		private List<StateMachineBehaviour> m_Behaviours = new List<StateMachineBehaviour>();
		private string m_sState;

		public float speed { get; set; } = 1f;

		public static int StringToHash(string name)
		{
			uint iCrc = 0xFFFFFFFF;
			foreach (byte b in Encoding.UTF8.GetBytes(name))
			{
				iCrc ^= b;
				for (int i = 0; i < 8; i++)
					iCrc = (iCrc & 1) != 0 ? (iCrc >> 1) ^ 0xEDB88320 : iCrc >> 1;
			}
			return (int)~iCrc;
		}

		#region Parameters

		public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
		public void SetFloat(int id, float value) { Floats[id] = value; }
		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public float GetFloat(int id) { float f; return Floats.TryGetValue(id, out f) ? f : 0f; }

		public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
		public void SetInteger(int id, int value) { Ints[id] = value; }
		public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
		public int GetInteger(int id) { int i; return Ints.TryGetValue(id, out i) ? i : 0; }

		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		public void SetBool(int id, bool value) { Bools[id] = value; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { bool b; return Bools.TryGetValue(id, out b) && b; }

		public void SetTrigger(string name) { SetBool(name, true); }
		public void SetTrigger(int id) { SetBool(id, true); }
		public void ResetTrigger(string name) { SetBool(name, false); }
		public void ResetTrigger(int id) { SetBool(id, false); }

		#endregion

		#region States

		public void AddBehaviour(StateMachineBehaviour behaviour)
		{
			m_Behaviours.Add(behaviour);
			Register();
		}

		public void Play(string stateName, int layer = -1)
		{
			if (m_sState != null)
			{
				foreach (StateMachineBehaviour pBehaviour in m_Behaviours.ToArray())
					pBehaviour.OnStateExit(this, new AnimatorStateInfo(m_sState), 0);
			}
			m_sState = stateName;
			Register();
			foreach (StateMachineBehaviour pBehaviour in m_Behaviours.ToArray())
				pBehaviour.OnStateEnter(this, new AnimatorStateInfo(m_sState), 0);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(m_sState ?? string.Empty);
		}

		private void Register()
		{
			if (m_Behaviours.Count == 0 || s_pWithBehaviours.Contains(this))
				return;

			if (!s_bTicking)
				EngineServiceRunner.Tick += UpdateBehaviours;
			s_bTicking = true;
			s_pWithBehaviours.Add(this);
			EngineServiceRunner.Ensure();
		}

		internal static void Reset()
		{
			s_pWithBehaviours.Clear();
		}

		private static void UpdateBehaviours()
		{
			s_pWithBehaviours.RemoveAll(pAnimator => pAnimator == null);
			foreach (Animator pAnimator in s_pWithBehaviours.ToArray())
			{
				if (pAnimator == null || pAnimator.m_sState == null || !pAnimator.enabled || !pAnimator.gameObject.activeInHierarchy)
					continue;

				foreach (StateMachineBehaviour pBehaviour in pAnimator.m_Behaviours.ToArray())
					pBehaviour.OnStateUpdate(pAnimator, new AnimatorStateInfo(pAnimator.m_sState), 0);
			}
		}

		#endregion

		private Dictionary<int, float> Floats
		{
			get { return m_pFloats ?? (m_pFloats = new Dictionary<int, float>()); }
		}

		private Dictionary<int, int> Ints
		{
			get { return m_pInts ?? (m_pInts = new Dictionary<int, int>()); }
		}

		private Dictionary<int, bool> Bools
		{
			get { return m_pBools ?? (m_pBools = new Dictionary<int, bool>()); }
		}
	}
}
