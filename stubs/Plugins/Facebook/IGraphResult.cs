// Stand-in for the Facebook SDK for Unity: Facebook.Unity.IGraphResult, the answer to a Graph API call
// (a picture edge answers with a texture).
using UnityEngine;

namespace Facebook.Unity
{
	public interface IGraphResult : IResult
	{
		Texture2D Texture { get; }
	}
}
