// Stand-in for the NGUI plug-in: centres the scroll view above it on a chosen child, springing
// the panel there (springStrength; a huge strength jumps at once).
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;
	public SpringPanel.OnFinished onFinished;

	public void CenterOn(Transform target)
	{
		UIScrollView scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (target == null || scrollView == null || scrollView.panel == null)
		{
			return;
		}
		UIPanel panel = scrollView.panel;
		Transform panelTrans = panel.cachedTransform;

		Vector4 clip = panel.finalClipRegion;
		Vector3 cp = panelTrans.InverseTransformPoint(target.position);
		Vector3 localOffset = cp - new Vector3(clip.x, clip.y, 0f);
		if (!scrollView.canMoveHorizontally)
		{
			localOffset.x = 0f;
		}
		if (!scrollView.canMoveVertically)
		{
			localOffset.y = 0f;
		}
		localOffset.z = 0f;
		SpringPanel.Begin(panel.cachedGameObject, panelTrans.localPosition - localOffset, springStrength).onFinished = onFinished;
	}
}
