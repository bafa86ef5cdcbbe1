/*
 * Moves m_dragContent to follow the pointer while its trigger object is dragged. It then snaps the
 * content's anchored position down to a multiple of m_step.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Common;

class DragPanel : MonoBehaviour {
	public EventTrigger m_dragTrigger;
	public RectTransform m_dragContent;
	public int m_step = 10;

	RectTransform m_rect;
	RectTransform m_contentRect;

	void OnDrag() {
		Vector2 pos = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		Vector2 target;
		// A null camera is what RectTransformUtility expects for a Screen Space Overlay canvas.
		RectTransformUtility.ScreenPointToLocalPointInRectangle(m_rect, pos, null, out target);
		var tPos = new Vector3(target.x, target.y, m_dragContent.localPosition.z);
		m_dragContent.localPosition = tPos;
		// fix position
		var cPos = m_contentRect.anchoredPosition;
		m_contentRect.anchoredPosition = new Vector2(Floor((int)(cPos.x), m_step), Floor((int)(cPos.y), m_step));
	}

	int Floor(int n, int d) {
		// Integer division truncates toward zero, so with a step of 10, 37 gives 30 and -37 gives
		// -30.
		return n / d * d;
	}

	void Start () {
		m_rect = GetComponent<RectTransform>();
		m_contentRect = m_dragContent.GetComponent<RectTransform>();
		UTools.AddTrigger(m_dragTrigger.gameObject, EventTriggerType.Drag, OnDrag);
	}
}
