/*
 * Defines a tree of nodes, each a Unity component on its own GameObject, that run as coroutines
 * sharing one CoroutineTreeContext of named values. Every node runs through Execute, which checks
 * an optional conditional against the context, raises static start, success and failure events,
 * and calls its parent's child hooks around the subclass ExecuteStep. Sequence and parallel branch
 * nodes run their children and turn the failures those children report into their own result.
 * CoroutineTree is the root and holds a single child. ReadyCoroutineTree must run before each
 * execution: it walks the GameObject hierarchy, resets every node below the root, and sets
 * parents, parser and child arrays.
 */
namespace Solmevio.CoroutineTrees
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	using UnityEngine;

	using Solmevio.Utils.Parsers.Conditional;

	/// <summary>
	/// Subclasses report their result only through the two callbacks passed to ExecuteStep. A step
	/// that calls neither leaves IsExecuting true, which keeps a parallel parent waiting.
	/// </summary>
	[Serializable]
	public abstract class BaseCoroutineNode : MonoBehaviour
	{
		#region Public events

		/// <summary>
		/// Static, so every handler hears every node of every tree and has to filter by node, as
		/// CoroutineTree.ExecuteStep does for its own child.
		/// </summary>
		public static event Action<BaseCoroutineNode, CoroutineTreeContext, String> NodeFailure;

		public static event Action<BaseCoroutineNode, CoroutineTreeContext> NodeStart;

		public static event Action<BaseCoroutineNode, CoroutineTreeContext, String> NodeSuccess;

		#endregion // Public events
		#region Public properties

		/// <summary>
		/// Copied from the configuration every frame by RenrenorCoroutineTrees.Update.
		/// </summary>
		public static Boolean PrintNotificationLogs;
		#endregion // Public properties
		#region Protected members
		#region Configuration

		/// <summary>
		/// Left empty, or when no Parser is set, the node always runs.
		/// </summary>
		[SerializeField]
		[Tooltip("Conditional clause for the execution of this node. Can access variables in the Context object for the tree. Every word or keyword ('(', ')', '!', etc...) must be separated by spaces.")]
		[TextArea(3, 10)]
		[Header("Configuration")]
		protected String m_sConditional;

		#endregion // Configuration
		#endregion // Protected members
		#region Public interface

		#region Public properties
		public Boolean IsDone { get; set; }
		public Boolean IsExecuting { get; set; }

		/// <summary>
		/// Dotted path from the root GameObject names, such as Tree.Seq.Move for Move under Seq
		/// under Tree. Branch nodes record failed children by this name.
		/// </summary>
		public String Name
		{
			get
			{
				if (this.Parent != null)
				{
					return this.Parent.Name + "." + base.name;
				}

				return base.name;
			}
		}

		public BaseCoroutineNode Parent { get; set; }

		/// <summary>
		/// Follows Parent links to the topmost node. Returns null when that node is not a
		/// CoroutineTree, for example on a non-root node before ReadyCoroutineTree has set Parent.
		/// </summary>
		public CoroutineTree OwnerTree
		{
			get
			{
				BaseCoroutineNode pNode = this.Parent;

				if (pNode == null)
				{
					return this as CoroutineTree;
				}

				while (pNode.Parent != null)
				{
					pNode = pNode.Parent;
				}

				return pNode as CoroutineTree;
			}
		}

		/// <summary>
		/// Context keys the node declares it writes. Branch and tree nodes return their children's
		/// keys.
		/// </summary>
		public abstract String[] OutputContextVariables { get; }

		public abstract String[] InputContextVariables { get; }

		/// <summary>
		/// Set by ReadyCoroutineNode or ReadyCoroutineTree. While it is null, conditionals are not
		/// evaluated.
		/// </summary>
		public IConditionalParser Parser { get; set; }

		public abstract String NodeDescription { get; }

		#endregion // Public properties

		#region Public methods

		/// <summary>
		/// Called by ReadyCoroutineNode before new links are set, so flags from an earlier run do
		/// not carry over.
		/// </summary>
		public virtual void ClearNode()
		{
			this.IsExecuting = false;
			this.IsDone = false;
			this.Parent = null;
		}

		/// <summary>
		/// The main execution method for nodes.
		/// Uses a template pattern to add validation and logging boilerplate, 
		/// calling the ExecuteStep method to perform the node's job.
		/// </summary>
		public IEnumerator Execute(CoroutineTreeContext pContext)
		{
			// GenerateConditional first replaces context names with their values; the parser then
			// evaluates the resulting text.
			Boolean bShouldExecute = (Parser == null || String.IsNullOrEmpty(m_sConditional)) ? true : Parser.Parse(GenerateConditional(this.m_sConditional, pContext));

			// The Started and Finished triggers fire whether or not the conditional passed.
			Trigger.RenrenorTriggerManager.TriggerEvent("Solmevio.CoroutineTrees.Started", new object[] { this });

			if (bShouldExecute)
			{
				if (NodeStart != null)
				{
					NodeStart(this, pContext);
				}

				// Set before the step starts, so a parallel parent reading ActiveSteps in the same
				// frame already sees this child as running.
				this.IsExecuting = true;

				// The step runs on this node's own coroutine runner, which is the one
				// InterruptNode stops.
				yield return StartCoroutine(ExecuteStep(pContext, message =>
				{
					if (NodeSuccess != null)
					{
						NodeSuccess(this, pContext, message);
					}

					// The static event and the parent hook both run before IsDone and IsExecuting
					// change, so listeners still see the node as executing.
					if (Parent != null)
					{
						Parent.OnChildSuccessfull(this.Name, message);
					}

					this.IsDone = true;
					this.IsExecuting = false;
				}, error =>
				{
					if (NodeFailure != null)
					{
						NodeFailure(this, pContext, error);
					}

					if (Parent != null)
					{
						Parent.OnChildFailure(this.Name, error);
					}

					this.IsDone = true;
					this.IsExecuting = false;
				}));
			}
			else
			{
				// A skipped node is marked done without raising success or failure. A sequence
				// therefore treats it as passed, while a tree whose child is skipped reports
				// failure.
				this.IsDone = true;
			}

			Trigger.RenrenorTriggerManager.TriggerEvent("Solmevio.CoroutineTrees.Finished", new object[] { this });
		}

		/// <summary>
		/// Stops only the coroutines started on this component and clears IsExecuting. IsDone is
		/// left as it was, and no callback or event fires.
		/// </summary>
		public virtual void InterruptNode()
		{
			this.StopAllCoroutines();
			this.IsExecuting = false;
		}

		#endregion // Public methods

		#region Helper

		/// <summary>
		/// Called by a child's Execute after its static event. Branch nodes override the failure
		/// hook to record the child's name.
		/// </summary>
		protected virtual void OnChildFailure(String sChildName, String sError)
		{
		}

		protected virtual void OnChildSuccessfull(String sChildName, String sMessage)
		{
		}

		/// <summary>
		/// Overwrites the value of an existing key instead of adding it a second time.
		/// </summary>
		protected void InjectInContext(CoroutineTreeContext pContext, String sKey, System.Object pValue)
		{
			if (pContext.ContainsKey(sKey))
			{
				pContext[sKey] = pValue;
			}
			else
			{
				pContext.Add(sKey, pValue);
			}
		}

		/// <summary>
		/// For a component type T, a GameObject or component stored under the key is searched for
		/// T, and bCheckDescendents wins over bCheckParents. Any other T, or a stored value of
		/// neither kind, is read directly. Example: a key holding GameObject player with T =
		/// Rigidbody returns player.GetComponent&lt;Rigidbody&gt;().
		/// </summary>
		protected T ExtractFromContext<T>(CoroutineTreeContext pContext, String sKey, Boolean bCheckDescendents = false, Boolean bCheckParents = false)
		{
			Type type = typeof(T);

			if (type.IsSubclassOf(typeof(UnityEngine.Component)))
			{
				if (pContext.ValueIsOfType<UnityEngine.GameObject>(sKey))
				{
					if (bCheckDescendents)
					{
						return pContext.GetValue<UnityEngine.GameObject>(sKey).GetComponentInChildren<T>(true);
					}

					if (bCheckParents)
					{
						return pContext.GetValue<UnityEngine.GameObject>(sKey).GetComponentInParent<T>();
					}

					return pContext.GetValue<UnityEngine.GameObject>(sKey).GetComponent<T>();
				}

				if (pContext.ValueIsOfType<UnityEngine.Component>(sKey, true))
				{
					if (bCheckDescendents)
					{
						return pContext.GetValue<UnityEngine.Component>(sKey).GetComponentInChildren<T>(true);
					}

					if (bCheckParents)
					{
						return pContext.GetValue<UnityEngine.Component>(sKey).GetComponentInParent<T>();
					}

					return pContext.GetValue<UnityEngine.Component>(sKey).GetComponent<T>();
				}
			}

			return pContext.GetValue<T>(sKey);
		}

		/// <summary>
		/// A stored component yields its GameObject; otherwise the value is read as a GameObject.
		/// </summary>
		protected UnityEngine.GameObject ExtractGOFromContext(CoroutineTreeContext pContext, String sKey)
		{
			if (pContext.ValueIsOfType<UnityEngine.Component>(sKey, true))
			{
				return pContext.GetValue<UnityEngine.Component>(sKey).gameObject;
			}

			return pContext.GetValue<UnityEngine.GameObject>(sKey);
		}

		/// <summary>
		/// Tries a stored component first, then a GameObject, then reads the value as a Transform.
		/// </summary>
		protected UnityEngine.Transform ExtractTransformFromContext(CoroutineTreeContext pContext, String sKey)
		{
			if (pContext.ValueIsOfType<UnityEngine.Component>(sKey, true))
			{
				return pContext.GetValue<UnityEngine.Component>(sKey).transform;
			}
			else if (pContext.ValueIsOfType<UnityEngine.GameObject>(sKey, true))
			{
				return pContext.GetValue<UnityEngine.GameObject>(sKey).transform;
			}

			return pContext.GetValue<UnityEngine.Transform>(sKey);
		}

		/// <summary>
		/// Returns null when the value under sKey matches any allowed type, and an error message
		/// otherwise. For an allowed component type, a stored GameObject or component passes when
		/// it, its children or its parents (by the flags) carry such a component. Any allowed type
		/// also passes on an exact type match, or on a subclass when bAllowSubclasses is set.
		/// </summary>
		protected String ValidateInContext(CoroutineTreeContext pContext, String sKey, List<System.Type> lAllowedTypes,
			Boolean bAllowSubclasses = false, Boolean bCheckDescendents = false, Boolean bCheckParents = false)
		{
			if (pContext.ContainsKey(sKey) == false)
			{
				return String.Format("Key {0} is not in the Context!", sKey);
			}

			Type pVariableType = pContext.GetValueType(sKey);

			for (int nTypeIndex = 0; nTypeIndex < lAllowedTypes.Count; nTypeIndex++)
			{
				Type pAllowedType = lAllowedTypes[nTypeIndex];

				if (pContext.ValueIsOfType<UnityEngine.GameObject>(sKey) == true && pAllowedType.IsSubclassOf(typeof(UnityEngine.Component)))
				{
					if (bCheckDescendents)
					{
						if (pContext.GetValue<UnityEngine.GameObject>(sKey).GetComponentInChildren(pAllowedType) != null)
						{
							return null;
						}
					}
					else if (bCheckParents)
					{
						if (pContext.GetValue<UnityEngine.GameObject>(sKey).GetComponentInParent(pAllowedType) != null)
						{
							return null;
						}
					}
					else
					{
						if (pContext.GetValue<UnityEngine.GameObject>(sKey).GetComponent(pAllowedType) != null)
						{
							return null;
						}
					}
				}

				if (pContext.ValueIsOfType<UnityEngine.Component>(sKey, true) == true && pAllowedType.IsSubclassOf(typeof(UnityEngine.Component)))
				{
					if (bCheckDescendents)
					{
						if (pContext.GetValue<UnityEngine.Component>(sKey).GetComponentInChildren(pAllowedType) != null)
						{
							return null;
						}
					}
					else if (bCheckParents)
					{
						if (pContext.GetValue<UnityEngine.Component>(sKey).GetComponentInParent(pAllowedType) != null)
						{
							return null;
						}
					}
					else
					{
						if (pContext.GetValue<UnityEngine.Component>(sKey).GetComponent(pAllowedType) != null)
						{
							return null;
						}
					}
				}

				if (pVariableType == pAllowedType)
				{
					return null;
				}

				if (bAllowSubclasses == true && pVariableType.IsSubclassOf(pAllowedType) == true)
				{
					return null;
				}
			}

			// Example: for allowed types Transform and GameObject and key target, the message is
			// "Variable target is not of any of the allowed types[Transform, GameObject]."
			String sAllowedNames = String.Empty;
			for (int nTypeIndex = 0; nTypeIndex < lAllowedTypes.Count; nTypeIndex++)
			{
				sAllowedNames += lAllowedTypes[nTypeIndex].Name;

				if (nTypeIndex != lAllowedTypes.Count - 1)
				{
					sAllowedNames += ", ";
				}
			}

			return String.Format("Variable {0} is not of any of the allowed types[{1}].", sKey, sAllowedNames);
		}

		#endregion // Helper
		#region Private methods

		/// <summary>
		/// Abastract method that performs the conduct of the trees. Each node resumes its job here.
		/// </summary>
		protected abstract IEnumerator ExecuteStep(CoroutineTreeContext pContext, Action<String> dNotifySuccess, Action<String> dNotifyFailure);

		#region Expression parsing

		/// <summary>
		/// Splits on single spaces. Whitelisted operators and literals are copied unchanged. Any
		/// other word becomes its context value's ToString(), or False when the key is absent, with
		/// a '(' or ')' attached to the word emitted as a separate token around the value. Example:
		/// with context hasKey = true, "(hasKey and missing)" becomes "(True and False) ".
		/// </summary>
		private String GenerateConditional(String sConditional, CoroutineTreeContext pContext)
		{
			if (String.IsNullOrEmpty(sConditional))
			{
				return String.Empty;
			}

			List<String> lWhiteList = new List<string>(new String[] {
				"or",
				"and",
				"true", "TRUE", "T",
				"false", "FALSE", "F",
				"(",
				")",
				"!",
			});

			List<String> lExpressionList = new List<string>();

			String[] vConditionalWords = sConditional.Split(' ');

			for (int i = 0; i < vConditionalWords.Length; i++)
			{
				String sWord = vConditionalWords[i];

				if (lWhiteList.Contains(sWord))
				{
					lExpressionList.Add(sWord + " ");
				}
				else
				{
					if (sWord.Contains("("))
					{
						sWord = sWord.Replace("(", String.Empty);
						lExpressionList.Add("(");
					}

					Boolean bCloseBracketsDetected = sWord.Contains(")");
					if (bCloseBracketsDetected)
					{
						sWord = sWord.Replace(")", String.Empty);
					}

					System.Object pValue = null;
					if (pContext.TryGetValue(sWord, out pValue))
					{
						lExpressionList.Add(pValue.ToString());
					}
					else
					{
						lExpressionList.Add(false.ToString());
					}

					if (bCloseBracketsDetected)
					{
						lExpressionList.Add(")");
					}

					lExpressionList.Add(" ");
				}
			}

			String sParsedExpression = String.Join(String.Empty, lExpressionList.ToArray());

			return sParsedExpression;
		}

		#endregion // Expression parsing

		#region Editor

		protected void Reset()
		{
		}

		#endregion // Editor
		#endregion // Private methods
		#endregion // Public interface
	}

	namespace Nodes
	{
		using System.Collections;

		/// <summary>
		/// Holds an ordered child array that ReadyBranchNode rebuilds from the child GameObjects.
		/// m_bSkipFailures makes both subclasses report success whatever their children report.
		/// </summary>
		public abstract class BranchCoroutineNode : BaseCoroutineNode
		{
			#region Public configuration fields

			[Header("Branch Node Configuration")]
			[Tooltip("If the branch should ignore the child failures or not.")]
			public Boolean m_bSkipFailures = false;

			#endregion // Public configuration fields
			#region Public fields

			/// <summary>
			/// Replaced on every ReadyCoroutineTree, so entries assigned by hand do not survive a
			/// run.
			/// </summary>
			[HideInInspector]
			public BaseCoroutineNode[] m_vChildNodes = new BaseCoroutineNode[0];

			#endregion // Public fields
			#region Public properties

			public override string NodeDescription
			{
				get
				{
					return "Executes several child nodes. If the SkipFailure property is true, it will ignore failures and always will succeed.";
				}
			}

			/// <summary>
			/// Concatenates the children's lists in order and keeps duplicates.
			/// </summary>
			public override string[] InputContextVariables
			{
				get
				{
					List<String> lVariables = new List<string>();

					for (int i = 0; i < m_vChildNodes.Length; i++)
					{
						if (m_vChildNodes[i] != null)
						{
							lVariables.AddRange(m_vChildNodes[i].InputContextVariables);
						}
					}

					return lVariables.ToArray();
				}
			}

			public override string[] OutputContextVariables
			{
				get
				{
					List<String> lVariables = new List<string>();

					for (int i = 0; i < m_vChildNodes.Length; i++)
					{
						if (m_vChildNodes[i] != null)
						{
							lVariables.AddRange(m_vChildNodes[i].OutputContextVariables);
						}
					}

					return lVariables.ToArray();
				}
			}

			#endregion // Public properties
			#region Protected properties

			/// <summary>
			/// Returns the name of the first child whose IsExecuting is true, or null when no child
			/// is executing.
			/// </summary>
			protected String ActiveStepName
			{
				get
				{
					List<BaseCoroutineNode> lActiveSteps = this.ActiveSteps;
					if (lActiveSteps.Count > 0)
					{
						return lActiveSteps[0].Name;
					}
					else
					{
						return null;
					}
				}
			}

			/// <summary>
			/// Built fresh on each read; the parallel node's wait loop polls it once per frame.
			/// </summary>
			protected List<BaseCoroutineNode> ActiveSteps
			{
				get
				{
					List<BaseCoroutineNode> lActiveSteps = new List<BaseCoroutineNode>();
					foreach (BaseCoroutineNode pChild in this.m_vChildNodes)
					{
						if (pChild.IsExecuting)
						{
							lActiveSteps.Add(pChild);
						}
					}

					return lActiveSteps;
				}
			}

			protected String[] ActiveStepsName
			{
				get
				{
					String[] vNames = new String[this.ActiveSteps.Count];
					for (int i = 0; i < vNames.Length; i++)
					{
						vNames[i] = this.ActiveSteps[i].Name;
					}

					return vNames;
				}
			}

			#endregion // Protected properties
			#region Public methods

			/// <summary>
			/// Interrupts the children first, then this node's own coroutines.
			/// </summary>
			public override void InterruptNode()
			{
				for (int nIndex = 0; nIndex < m_vChildNodes.Length; nIndex++)
				{
					m_vChildNodes[nIndex].InterruptNode();
				}

				base.InterruptNode();
			}

			#endregion // Public methods
		}

		/// <summary>
		/// Starts every child in the same frame, then polls every frame until no child is
		/// executing.
		/// </summary>
		public class ParallelCoroutineNode : BranchCoroutineNode
		{
			#region Protected fields

			/// <summary>
			/// Names of the children that failed in the current run. ClearNode empties it.
			/// </summary>
			protected List<String> sFailedChildren = new List<string>();

			#endregion // Protected fields
			#region Public properties

			public override string NodeDescription
			{
				get
				{
					return base.NodeDescription + "\nBranchCoroutineNode that runs several coroutines in parallel.\nIt starts all the children's coroutines in the same frame and wait for all completions.";
				}
			}

			#endregion // Public properties
			#region Public methods

			public override void ClearNode()
			{
				base.ClearNode();
				this.sFailedChildren.Clear();
			}

			#endregion // Public methods
			#region Protected methods

			protected override IEnumerator ExecuteStep(CoroutineTreeContext pContext, Action<String> dNotifySuccess, Action<String> dNotifyFailure)
			{
				// Start execution of children nodes
				foreach (BaseCoroutineNode pNode in this.m_vChildNodes)
				{
					StartCoroutine(pNode.Execute(pContext));
				}

				// Wait for all children to finish execution
				while (this.ActiveSteps.Count > 0)
				{
					// A child skipped by its conditional never sets IsExecuting, so the loop does
					// not wait for it.
					yield return null;
				}

				// Execution is done. Let's check for failures and notify success/failure
				if (this.m_bSkipFailures)
				{
					dNotifySuccess("Successfully executed Parallel Named [" + Name + "].");
				}
				else
				{
					// Example: if children A and B of node Root.Par fail, the message is "Failed
					// execution of Parallel Node [Root.Par] due to children [Root.Par.A,
					// Root.Par.B] failing."
					if (this.sFailedChildren.Count > 0)
					{
						String sFailedChildrenNames = String.Empty;
						for (int nIndex = 0; nIndex < this.sFailedChildren.Count; nIndex++)
						{
							sFailedChildrenNames += this.sFailedChildren[nIndex];
							sFailedChildrenNames += nIndex != this.sFailedChildren.Count - 1 ? ", " : String.Empty;
						}

						dNotifyFailure(String.Format("Failed execution of Parallel Node [{0}] due to children [{1}] failing.", Name, sFailedChildrenNames));
					}
					else
					{
						dNotifySuccess("Successfully initialized Parallel Named [" + Name + "].");
					}
				}

				yield break;
			}

			protected override void OnChildFailure(String sChildName, String sError)
			{
				this.sFailedChildren.Add(sChildName);
			}

			#endregion // Protected methods
		}

		/// <summary>
		/// Runs children one at a time, waiting for each, and stops at the first failure unless
		/// m_bSkipFailures is set.
		/// </summary>
		public class SequenceCoroutineNode : BranchCoroutineNode
		{
			#region Protected fields

			/// <summary>
			/// Holds the name of the last failed child. Empty means no child has failed in this
			/// run.
			/// </summary>
			protected String sFailedChild = String.Empty;

			#endregion // Protected fields
			#region Public properties

			public override string NodeDescription
			{
				get
				{
					return base.NodeDescription + "\nBranchCoroutineNode that executes its children sequentially.";
				}
			}

			#endregion // Public properties
			#region Public methods

			public override void ClearNode()
			{
				base.ClearNode();
				this.sFailedChild = String.Empty;
			}

			#endregion // Public methods
			#region Protected methods

			protected override IEnumerator ExecuteStep(CoroutineTreeContext pContext, Action<String> dNotifySuccess, Action<String> dNotifyFailure)
			{
				for (int i = 0; i < m_vChildNodes.Length; i++)
				{
					BaseCoroutineNode pChildNode = this.m_vChildNodes[i];
					yield return StartCoroutine(pChildNode.Execute(pContext));

					// Checked after each child. When m_bSkipFailures is set the loop goes on, and
					// success is reported after the last child.
					if (String.IsNullOrEmpty(this.sFailedChild) == false && this.m_bSkipFailures == false)
					{
						dNotifyFailure("Failure in child[" + this.sFailedChild + "] of Node [" + Name + "]!");
						yield break;
					}
				}

				dNotifySuccess("Successfully executed Sequence Named [" + Name + "].");
			}

			protected override void OnChildFailure(String sChildName, String sError)
			{
				this.sFailedChild = sChildName;
			}

			#endregion // Protected methods
		}
	}

	/// <summary>
	/// Root node. It runs its single child and succeeds only when that child raises NodeSuccess.
	/// </summary>
	public sealed class CoroutineTree : BaseCoroutineNode
	{
		#region Private fields

		/// <summary>
		/// Set only by ReadyCoroutineTree, to the first child GameObject carrying a node that is
		/// not itself a CoroutineTree.
		/// </summary>
		[HideInInspector]
		[SerializeField]
		private BaseCoroutineNode m_pChild = null;

		#endregion // Private fields
		#region Public properties

		public override string NodeDescription
		{
			get
			{
				return "As the root node of the Coroutine Tree, this node can only contain BranchCoroutineNodes as a child.";
			}
		}

		public override string[] OutputContextVariables
		{
			get
			{
				if (this.m_pChild != null)
				{
					return this.m_pChild.OutputContextVariables;
				}

				return new String[0];
			}
		}

		public override string[] InputContextVariables
		{
			get
			{
				if (this.m_pChild != null)
				{
					return this.m_pChild.InputContextVariables;
				}

				return new String[0];
			}
		}

		#endregion // Public properties
		#region Protected methods

		protected override IEnumerator ExecuteStep(CoroutineTreeContext pContext, Action<String> dNotifySuccess, Action<String> dNotifyFailure)
		{
			Boolean bSuccess = false;
			// The tree does not override OnChildSuccessfull, so this handler on the static event
			// is what sets bSuccess. It ignores every node except m_pChild.
			Action<BaseCoroutineNode, CoroutineTreeContext, String> pChildSuccessHandler = (pNode, pNodeContext, sMessage) =>
			{
				if (pNode != this.m_pChild)
				{
					return;
				}

				bSuccess = true;
			};

			// m_pChild must be set by ReadyCoroutineTree first; a tree without a child node fails.
			if (this.m_pChild == null)
			{
				dNotifyFailure("Failure!!!");
				yield break;
			}

			// Subscribed only around the child's run. The child raises NodeSuccess inside its own
			// Execute, so bSuccess is already set when the wait ends.
			NodeSuccess += pChildSuccessHandler;
			yield return StartCoroutine(this.m_pChild.Execute(pContext));
			NodeSuccess -= pChildSuccessHandler;

			if (bSuccess == true)
			{
				dNotifySuccess("Success!!!");
			}
			else
			{
				dNotifyFailure("Failure!!!");
			}
		}

		#endregion // Protected methods
		#region Public methods

		/// <summary>
		/// Returns false when no child node is found. Otherwise it readies the chosen child and its
		/// whole subtree.
		/// </summary>
		public Boolean ReadyCoroutineTree(IConditionalParser pParser)
		{
			this.Parser = pParser;

			BaseCoroutineNode pFirstBranchNode = null;
			foreach (Transform pChildTransform in this.transform)
			{
				BaseCoroutineNode pNode = pChildTransform.gameObject.GetComponent<BaseCoroutineNode>();
				// Nested trees are skipped, so only a non-tree node becomes the root child.
				if (pNode != null && pNode.GetType() == typeof(CoroutineTree))
				{
					continue;
				}

				if (pNode != null)
				{
					pFirstBranchNode = pNode;
					break;
				}
			}

			this.m_pChild = pFirstBranchNode;

			if (pFirstBranchNode == null)
			{
				return false;
			}

			return this.ReadyCoroutineNode(pFirstBranchNode, this, Parser);
		}

		/// <summary>
		/// Needs m_pChild set by ReadyCoroutineTree. InterruptTreeExecution catches and logs any
		/// exception thrown here.
		/// </summary>
		public override void InterruptNode()
		{
			this.m_pChild.InterruptNode();
			base.InterruptNode();
		}
		#endregion // Public methods
		#region Private methods

		/// <summary>
		/// Rebuilds the branch's child array from its direct child GameObjects in hierarchy order.
		/// It skips GameObjects without a node and children that fail to ready, and returns true
		/// only if every child readied.
		/// </summary>
		private Boolean ReadyBranchNode(Nodes.BranchCoroutineNode pBranchNode, IConditionalParser pParser)
		{
			List<Boolean> lReadyStatuses = new List<Boolean>();
			List<BaseCoroutineNode> lChildren = new List<BaseCoroutineNode>();
			foreach (Transform pChildTransform in pBranchNode.transform)
			{
				BaseCoroutineNode pChildNode = pChildTransform.GetComponent<BaseCoroutineNode>();
				if (pChildNode == null)
				{
					continue;
				}

				Boolean bReady = this.ReadyCoroutineNode(pChildNode, pBranchNode, pParser);
				lReadyStatuses.Add(bReady);

				if (bReady)
				{
					lChildren.Add(pChildNode);
				}
			}

			pBranchNode.m_vChildNodes = lChildren.ToArray();

			return lReadyStatuses.Contains(false) == false;
		}

		private Boolean ReadyCoroutineNode(BaseCoroutineNode pNode, BaseCoroutineNode pParent, IConditionalParser pParser)
		{
			Type type = pNode.GetType();

			// Cleared before the new links are set, because ClearNode sets Parent to null.
			pNode.ClearNode();
			pNode.Parser = pParser;
			pNode.Parent = pParent;

			if (pNode is Nodes.BranchCoroutineNode)
			{
				return this.ReadyBranchNode((Nodes.BranchCoroutineNode)pNode, pParser);
			}

			return true;
		}

		#endregion // Private methods
	}
}
