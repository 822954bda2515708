/*
 * Holds data only, with no behaviour. The parser set here is handed to every tree on each
 * ReadyCoroutineTree call.
 */
namespace Solmevio.CoroutineTrees
{
	using System;

	using Trigger;

	using UnityEngine;

	using Solmevio.Utils.Parsers.Conditional;

	/// <summary>
	/// Inspector settings read by RenrenorCoroutineTrees on the same GameObject.
	/// </summary>
	public class RenrenorCoroutineTreesConfig : MonoBehaviour
	{
		/// <summary>
		/// Joined to the tree path with no separator added, so "Trees/" and "Intro" load
		/// "Trees/Intro".
		/// </summary>
		[Tooltip("Path to the Resource folder that is storing the Initialization Trees. ")]
		public String CoroutineTreeResourcesPath;

		[Tooltip("Reference to the conditional parser that will be used by the trees.")]
		public IConditionalParser Parser;

		[Tooltip("Defines if the Nodes Notification messages should be printed.")]
		public Boolean PrintNotificationLogs;

		[Tooltip("Path from the default location to the CoroutineTree that you wish to run on the RenrenorCoroutineTrees::Start function.")]
		public String StartCoroutineTree;
	}
}
