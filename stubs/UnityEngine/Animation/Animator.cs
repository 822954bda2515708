// Stand-in for the Unity engine: UnityEngine.Animator without a controller asset. It keeps its triggers and its
// state; it moves nothing. Float and bool parameters are set but read by nothing, so they are not kept. A set
// trigger is taken, while the Animator is enabled and active and no triggered clip plays, by a transition into
// the state named like the trigger, which the Animator leaves when its clip (CLIP_LENGTH of game time) ends;
// until then a trigger stays set, and ResetTrigger clears it. The Host may attach StateMachineBehaviours with
// AddBehaviour (Unity takes them from the controller asset): entering and leaving a state calls their
// OnStateEnter/OnStateExit, and while the Animator is enabled and active they get OnStateUpdate every frame.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		// Without a controller asset every clip lasts this many seconds.
		private const float CLIP_LENGTH = 1f;

		private static readonly List<Animator> s_pTicking = new List<Animator>();
		private static readonly Dictionary<int, string> s_dNames = new Dictionary<int, string>();
		private static bool s_bTicking;

		[SerializeField]
		private List<StateMachineBehaviour> m_Behaviours = new List<StateMachineBehaviour>();
		private readonly List<int> m_lTriggers = new List<int>();
		private string m_sState;
		// Game time at which the clip of the state a trigger entered ends; negative while none plays.
		private float m_fClipEnd = -1f;

		// Also remembers the name, so that a trigger set by its hash finds the state of that name.
		public static int StringToHash(string name)
		{
			int iHash = Crc(name);
			s_dNames[iHash] = name;
			return iHash;
		}

		private static int Crc(string name)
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

		public void SetFloat(int id, float value) { }

		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		public void SetBool(int id, bool value) { }

		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		public void ResetTrigger(int id) { m_lTriggers.Remove(id); }

		public void SetTrigger(int id)
		{
			if (!m_lTriggers.Contains(id))
				m_lTriggers.Add(id);
			Register();
			TakeTrigger();
		}

		#endregion

		#region States

		public void AddBehaviour(StateMachineBehaviour behaviour)
		{
			m_Behaviours.Add(behaviour);
			Register();
		}

		// The oldest set trigger whose state name is known moves the Animator into that state.
		private void TakeTrigger()
		{
			if (m_fClipEnd >= 0f || !isActiveAndEnabled)
				return;
			while (m_lTriggers.Count > 0)
			{
				int iTrigger = m_lTriggers[0];
				m_lTriggers.RemoveAt(0);
				string sName;
				if (s_dNames.TryGetValue(iTrigger, out sName))
				{
					m_fClipEnd = Time.time + CLIP_LENGTH;
					EnterState(sName);
					return;
				}
			}
		}

		private void EnterState(string sName)
		{
			LeaveState();
			m_sState = sName;
			Register();
			foreach (StateMachineBehaviour pBehaviour in m_Behaviours.ToArray())
				pBehaviour.OnStateEnter(this, new AnimatorStateInfo(m_sState), 0);
		}

		private void LeaveState()
		{
			if (m_sState == null)
				return;
			string sOld = m_sState;
			m_sState = null;
			foreach (StateMachineBehaviour pBehaviour in m_Behaviours.ToArray())
				pBehaviour.OnStateExit(this, new AnimatorStateInfo(sOld), 0);
		}

		private void Register()
		{
			if (s_pTicking.Contains(this))
				return;

			if (!s_bTicking)
				EngineServiceRunner.Tick += UpdateAnimators;
			s_bTicking = true;
			s_pTicking.Add(this);
			EngineServiceRunner.Ensure();
		}

		internal static void Reset()
		{
			s_pTicking.Clear();
		}

		// Each frame: a triggered clip that has ended leaves its state, a waiting trigger is taken, and the
		// state's behaviours get OnStateUpdate.
		private static void UpdateAnimators()
		{
			s_pTicking.RemoveAll(pAnimator => pAnimator == null);
			foreach (Animator pAnimator in s_pTicking.ToArray())
			{
				if (pAnimator == null || !pAnimator.enabled || !pAnimator.gameObject.activeInHierarchy)
					continue;

				if (pAnimator.m_fClipEnd >= 0f && Time.time >= pAnimator.m_fClipEnd)
				{
					pAnimator.m_fClipEnd = -1f;
					pAnimator.LeaveState();
				}
				pAnimator.TakeTrigger();
				if (pAnimator.m_sState == null)
					continue;

				foreach (StateMachineBehaviour pBehaviour in pAnimator.m_Behaviours.ToArray())
					pBehaviour.OnStateUpdate(pAnimator, new AnimatorStateInfo(pAnimator.m_sState), 0);
			}
		}

		#endregion
	}
}
