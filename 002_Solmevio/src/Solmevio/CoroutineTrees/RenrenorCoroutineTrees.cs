/*
 * Runs coroutine trees loaded from Resources prefabs, each under an instance name. ExecuteTree
 * only queues a tree together with its starting context. Update drains that queue, readies each
 * tree and runs it on this component. Each tree's outcome arrives through the static node events,
 * which this component filters down to CoroutineTree instances before calling the callbacks stored
 * in the container. It then readies the tree again so a later request can rerun it.
 */
namespace Solmevio.CoroutineTrees
{
	using System;
	using System.Collections.Generic;

	using UnityEngine;

	[RequireComponent(typeof(RenrenorCoroutineTreesConfig))]
	public class RenrenorCoroutineTrees : MonoBehaviour
	{
		#region Private fields

		private CoroutineTreeContainer m_dTreeContainer;

		private RenrenorCoroutineTreesConfig m_pConfiguration;

		/// <summary>
		/// Kept in step with m_qContextQueue: every enqueue adds one tree and one context, and
		/// Update dequeues them in pairs.
		/// </summary>
		private Queue<CoroutineTree> m_qExecutionQueue;

		private Queue<CoroutineTreeContext> m_qContextQueue;

		#endregion // Private fields

		/// <summary>
		/// Returns true when the run is queued. An unknown name loads the prefab from the
		/// configured path, instantiates it under the container with that name and registers it. A
		/// known name is reused only if the tree is not executing. Callbacks are set again on every
		/// call, so leaving them out clears earlier ones.
		/// </summary>
		public Boolean ExecuteTree(String sTreeInstanceName, String sPathToTreePrefab, Action dOnTreeSuccess = null, Action dOnTreeFailure = null, Dictionary<String, System.Object> dInitialContextParams = null)
		{
			String sFullPathToTreePrefab = this.m_pConfiguration.CoroutineTreeResourcesPath + sPathToTreePrefab;

			CoroutineTree pTree = null;
			if (!this.m_dTreeContainer.TryGetValue(sTreeInstanceName, out pTree))
			{
				pTree = Resources.Load<CoroutineTree>(sFullPathToTreePrefab);

				if (pTree == null)
				{
					Debug.Log("[RenrenorCoroutineTrees] Failed to find tree with name [" + sFullPathToTreePrefab + "]!");
					return false;
				}

				CoroutineTree pInstantiatedTree = (CoroutineTree)Instantiate(pTree);
				pInstantiatedTree.transform.parent = this.m_dTreeContainer.transform;
				pInstantiatedTree.gameObject.SetActive(true);
				pInstantiatedTree.name = sTreeInstanceName;

				this.m_dTreeContainer.Add(sTreeInstanceName, pInstantiatedTree);
				this.m_dTreeContainer.SetSuccessEventHandler(pInstantiatedTree, dOnTreeSuccess);
				this.m_dTreeContainer.SetFailureEventHandler(pInstantiatedTree, dOnTreeFailure);

				// Create initial context
				CoroutineTreeContext pInitialContext = new CoroutineTreeContext();
				if (dInitialContextParams != null)
				{
					foreach (KeyValuePair<String, System.Object> dParameter in dInitialContextParams)
					{
						pInitialContext.Add(dParameter.Key, dParameter.Value);
					}
				}

				this.m_qExecutionQueue.Enqueue(pInstantiatedTree);
				this.m_qContextQueue.Enqueue(pInitialContext);
			}
			else
			{
				if (!pTree.IsExecuting)
				{
					this.m_dTreeContainer.SetSuccessEventHandler(pTree, dOnTreeSuccess);
					this.m_dTreeContainer.SetFailureEventHandler(pTree, dOnTreeFailure);

					// Create initial context
					CoroutineTreeContext pInitialContext = new CoroutineTreeContext();
					if (dInitialContextParams != null)
					{
						foreach (KeyValuePair<String, System.Object> dParameter in dInitialContextParams)
						{
							pInitialContext.Add(dParameter.Key, dParameter.Value);
						}
					}

					this.m_qExecutionQueue.Enqueue(pTree);
					this.m_qContextQueue.Enqueue(pInitialContext);
				}
				else
				{
					Debug.Log("[RenrenorCoroutineTrees] Tree [" + pTree.Name + "] that is already executing!");
					return false;
				}
			}

			return true;
		}

		#region MonoBehaviour

		private void Awake()
		{
			this.m_pConfiguration = this.GetComponent<RenrenorCoroutineTreesConfig>();

			this.m_dTreeContainer = this.GetComponentInChildren<CoroutineTreeContainer>();
			if (this.m_dTreeContainer == null)
			{
				this.m_dTreeContainer = new GameObject("Tree Container").AddComponent<CoroutineTreeContainer>();
				this.m_dTreeContainer.transform.parent = this.transform;
			}

			this.m_qExecutionQueue = new Queue<CoroutineTree>();
			this.m_qContextQueue = new Queue<CoroutineTreeContext>();

			// Static events, so this component hears the nodes of every tree. The container
			// returns no callbacks for trees it does not hold.
			BaseCoroutineNode.NodeSuccess += this.HandleTreeSuccess;
			BaseCoroutineNode.NodeFailure += this.HandleTreeFailure;

			DontDestroyOnLoad(this);
		}

		private void HandleTreeFailure(BaseCoroutineNode pNode, CoroutineTreeContext pContext, String sError)
		{
			if (pNode.GetType() != typeof(CoroutineTree))
			{
				return;
			}

			CoroutineTree pTree = (CoroutineTree)pNode;

			Action dFailureEvent = this.m_dTreeContainer.GetFailureEventHandler(pTree);

			if (dFailureEvent != null)
			{
				dFailureEvent();
			}

			// Readying after the callback clears the subtree's run state and rebuilds its child
			// arrays for the next run.
			pTree.ReadyCoroutineTree(this.m_pConfiguration.Parser);
		}

		private void HandleTreeSuccess(BaseCoroutineNode pNode, CoroutineTreeContext pContext, String sMessage)
		{
			if (pNode.GetType() != typeof(CoroutineTree))
			{
				return;
			}

			CoroutineTree pTree = (CoroutineTree)pNode;

			Action dSuccessEvent = this.m_dTreeContainer.GetSuccessEventHandler(pTree);

			if (dSuccessEvent != null)
			{
				dSuccessEvent();
			}

			pTree.ReadyCoroutineTree(this.m_pConfiguration.Parser);
		}

		private void Start()
		{
			if (!String.IsNullOrEmpty(m_pConfiguration.StartCoroutineTree))
			{
				// Runs under the fixed instance name StartCoroutineTree, with no callbacks.
				ExecuteTree("StartCoroutineTree", m_pConfiguration.StartCoroutineTree, null, null);
			}
		}

		private void Update()
		{
			if (this.m_qExecutionQueue == null)
			{
				return;
			}

			while (this.m_qExecutionQueue.Count > 0)
			{
				CoroutineTree pTree = this.m_qExecutionQueue.Dequeue();
				CoroutineTreeContext pContext = this.m_qContextQueue.Dequeue();

				this.ExecuteTree(pTree, pContext);
			}

			// Copied every frame, so a change to the configuration applies from the next Update.
			BaseCoroutineNode.PrintNotificationLogs = m_pConfiguration.PrintNotificationLogs;
		}

		#endregion // MonoBehaviour
		#region Execution

		/// <summary>
		/// Starts at once without the queue. Readying first discards state left from an earlier
		/// run.
		/// </summary>
		public void ExecuteTree(CoroutineTree pTree, CoroutineTreeContext pContext)
		{
			pTree.ReadyCoroutineTree(this.m_pConfiguration.Parser);
			this.StartCoroutine(pTree.Execute(pContext));
		}

		#endregion // Execution
		#region Verification

		public Boolean IsTreeExecuting(String sName)
		{
			CoroutineTree pTree = null;
			if (this.m_dTreeContainer.TryGetValue(sName, out pTree))
			{
				return pTree.IsExecuting;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Returns false for an unknown name, or when interruption throws, in which case the
		/// exception is logged.
		/// </summary>
		public Boolean InterruptTreeExecution(String sName)
		{
			CoroutineTree pTree = null;
			if (this.m_dTreeContainer.TryGetValue(sName, out pTree))
			{
				try
				{
					pTree.InterruptNode();
					return true;
				}
				catch (Exception pException)
				{
					Debug.LogException(pException);
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		#endregion // Verification

		public CoroutineTreeContainer GetTreeContainer()
		{
			return this.m_dTreeContainer;
		}
	}
}
