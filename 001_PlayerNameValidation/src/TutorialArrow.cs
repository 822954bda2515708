/*
 * Places an animated arrow sprite beside a UI widget that a tutorial highlights. A
 * TutorialArrowSetting bundles the target, the side, an extra offset and optional frame-rate and
 * start-frame overrides, and SetTarget applies it, caching the target's UIWidget and deriving a
 * base offset from the widget's half size and side. While a target is set, each LateUpdate moves
 * the arrow root onto the widget and sets the sprite's local position to the side offset plus the
 * extra offset. Color and alpha go straight to the sprite.
 */
using UnityEngine;
using Solmevio.Utils;

public class TutorialArrowSetting {
	public Transform m_tTarget = null;
	public TutorialArrow.ARROW_POSITION m_eArrowPosition = TutorialArrow.ARROW_POSITION.BOTTOM;
	public Vector3 m_vOffset = Vector3.zero;
	public int? m_iFrameRate = null;
	public int? m_iFrameStart = null;

	/// <summary>
	/// Leaves the frame overrides null, so SetTarget restores the default rate and keeps the
	/// current frame unless a caller sets them afterward; the constructor's TOP default replaces
	/// the field's BOTTOM.
	/// </summary>
	public TutorialArrowSetting(Transform tTarget, TutorialArrow.ARROW_POSITION eArrowPosition = TutorialArrow.ARROW_POSITION.TOP, Vector3? vOffset = null) {
		m_tTarget = tTarget;
		m_eArrowPosition = eArrowPosition;
		if (vOffset != null) {
			m_vOffset = vOffset.Value;
		} else {
			m_vOffset = Vector3.zero;
		}
	}
}

public class TutorialArrow : AutoReferenceMonoBehaviour, IColorable {
	
	public enum ARROW_POSITION {
		TOP,
		RIGHT,
		BOTTOM,
		LEFT
	}

	[SerializeField]
	protected UISpriteAnimation m_spriteArrow = null;
	protected Transform m_tArrow = null;
	protected UIWidget m_pUITargetRenderer;
	
	/// <summary>
	/// Captured in Awake and restored by SetTarget whenever a setting has no frame-rate override.
	/// </summary>
	protected int m_iDefaultFrameRate;
	
	protected Transform m_tTarget = null;
	private Transform m_tTransform = null;
	
	protected static float ANIMATION_ARROW_MOVE_AMOUNT = 15; 
	
	protected static float? m_fPosZ = null;
	protected float m_fTimerAnimation = 0f;
	
	protected Vector3 m_vPositionOffset = Vector3.zero;
	
	protected ARROW_POSITION m_eArrowPosition;
	
	protected Vector3 m_vOffset;
	protected Vector3 m_vPreOffset;
	
	
	protected void Awake() {
		if (m_spriteArrow != null) {
			m_iDefaultFrameRate = m_spriteArrow.framesPerSecond;
		}
	}
	
	/// <summary>
	/// LateUpdate runs after all Update calls, so the arrow follows a widget that moved earlier in
	/// the same frame.
	/// </summary>
	protected void LateUpdate() {
		if (m_tTarget != null) {
			UpdatePositionInGUI();
		}
	}

	protected Transform GetTransform() {
		if (m_tTransform == null) {
			m_tTransform = transform;
		}
		return m_tTransform;
	}

	/// <summary>
	/// The root sits on the widget's pivot at unit scale, and the sprite is shifted locally toward
	/// the chosen side by the stored offsets.
	/// </summary>
	protected void UpdatePositionInGUI() {
		if (m_tTarget == null || m_spriteArrow == null) {
			return;
		}

		Vector3 target_position = GetTargetPosition();
		
		GetTransform().position = target_position;
		GetTransform().localScale = Vector3.one;
		GetTransformArrow().localPosition = m_vPositionOffset + m_vOffset;
	}
	
	/// <summary>
	/// Requires the target to carry a UIWidget, because the position comes from that widget's
	/// cached transform and not from m_tTarget.
	/// </summary>
	protected Vector3 GetTargetPosition() {
		return m_pUITargetRenderer.cachedTransform.position;
	}
	
	/// <summary>
	/// The offset is applied after the two-argument SetTarget because that call zeroes m_vOffset.
	/// The frame rate falls back to the Awake default when the setting has none, and the start
	/// frame is forced only when one is given.
	/// </summary>
	public void SetTarget(TutorialArrowSetting pSetting) {
		if (pSetting == null) {
			SetTarget(null, ARROW_POSITION.BOTTOM);
		} else {
			SetTarget(pSetting.m_tTarget, pSetting.m_eArrowPosition);
			
			if (IsTargetUIObject()) {
				SetOffset(pSetting.m_vOffset);
			} else {
				SetPreOffset(pSetting.m_vOffset);
			}
			if (m_spriteArrow != null) {
				m_spriteArrow.framesPerSecond = pSetting.m_iFrameRate != null ? pSetting.m_iFrameRate.Value : m_iDefaultFrameRate;
				if (pSetting.m_iFrameStart != null) {
					m_spriteArrow.SetFrame(pSetting.m_iFrameStart.Value);
				}
			}
		}
	}
	
	/// <summary>
	/// Zeroes both offsets first, so a null target leaves no offsets, and LateUpdate stops
	/// repositioning the arrow; the cached widget and the rotation keep their old values.
	/// </summary>
	public void SetTarget(Transform tTarget, ARROW_POSITION eArrowPosition) {
		m_tTarget = tTarget;
		
		m_vOffset = Vector3.zero;
		m_vPositionOffset = Vector3.zero;
		
		if (tTarget != null) {
			m_pUITargetRenderer = tTarget.GetComponent<UIWidget>();

			SetArrowPosition(eArrowPosition);
		}
	}
	
	/// <summary>
	/// Rotates the sprite toward the target and offsets it by half the widget size. Example: a
	/// 200x80 widget gives a half size of (100,40); RIGHT yields an offset of (100,0,0) with -90
	/// degrees, and BOTTOM yields (0,-40,0) with 180 degrees.
	/// </summary>
	public void SetArrowPosition(ARROW_POSITION eArrowPosition) {
		m_eArrowPosition = eArrowPosition;
		 
		Vector3 euler = Vector3.zero;
		Vector3 size = Vector3.zero;
		
		if (IsTargetUIObject()) {
			size = m_pUITargetRenderer.localSize * 0.5f;
		}
		
		switch(eArrowPosition) {
			case ARROW_POSITION.TOP:
				euler = new Vector3(0, 0, 0);
				
				m_vPositionOffset = new Vector3(0, size.y, 0);
				
				break;
			case ARROW_POSITION.RIGHT:
				euler = new Vector3(0, 0, -90);
				
				m_vPositionOffset = new Vector3(size.x, 0, 0);
					
				break;
			case ARROW_POSITION.BOTTOM:
				euler = new Vector3(0, 0, 180);
				
				m_vPositionOffset = new Vector3(0, -size.y, 0);
				
				break;
			case ARROW_POSITION.LEFT:
				euler = new Vector3(0, 0, 90);
				
				m_vPositionOffset = new Vector3(-size.x, 0, 0);
				break;
			default:
				break;
		}
		
		GetTransformArrow().localEulerAngles = euler;
	}
	
	protected bool IsTargetUIObject() {
		return true;
	}
	
	/// <summary>
	/// Lazily caches the transform of the animation's sprite, and stays null while m_spriteArrow is
	/// unassigned.
	/// </summary>
	protected Transform GetTransformArrow() {
		if (m_tArrow == null && m_spriteArrow != null) {
			m_tArrow = m_spriteArrow.GetSprite().cachedTransform;
		}

		return m_tArrow;
	}
	
	public void SetOffset(Vector3 vOffset) {
		m_vOffset = vOffset;
		
	}
	
	public void SetPreOffset(Vector3 vOffset) {
		m_vPreOffset = vOffset;
	}
	
	public void SetColorAlpha(float a) {
		if (m_spriteArrow != null) {
			m_spriteArrow.GetSprite().SetColorAlpha(a);
		}
	}

	/// <summary>
	/// Reads white when no sprite is assigned, and in that case the setter does nothing.
	/// </summary>
	public Color Color {
		get {
			if (m_spriteArrow != null) {
				return m_spriteArrow.GetSprite().Color;
			}
			return Color.white;
		}
		set {
			if (m_spriteArrow != null) {
				m_spriteArrow.GetSprite().Color = value;
			}
		}
	}

}
