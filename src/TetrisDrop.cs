/*
 * Draws the falling piece, its ghost and the drop effects from the model's situation. Start
 * subscribes to model output events: Prepare resets the views, and Behave adds a beam on hard drop
 * or a fading shadow on lock. LockColor tints the piece during lock delay, but only if that option
 * was enabled when Start ran. Update follows the current piece every frame and hides the ghost
 * when the piece is near it.
 */
using UnityEngine;
using System.Collections;
using TetrisModel;

class TetrisDrop : MonoBehaviour {
	public Field m_field;
	public TetrisView m_dropView;
	public TetrisView m_ghostView;
	public TetrisView m_shadowView;

	public GameObject m_beamPrefab;

	Coroutine m_shadowCoroutine;

	void Prepare() {
		var situation = m_field.m_model.m_situation;

		m_dropView.SetTetris(situation.m_tetris, false, false);
		m_ghostView.SetTetris(situation.Ghost(), false, false);
	}

	void Beam() {
		var display = m_field.m_display;
		var tetris = m_field.m_model.m_situation.m_tetris;

		// Range.m_x and range.m_y serve as the first and last column offsets, giving a width of
		// m_y - m_x + 1.
		var range = tetris.HoriRange();
		const int fieldHeight = 20;
		int left = tetris.m_pos.m_x + range.m_x;
		int bottom = tetris.m_pos.m_y + tetris.BeamY();
		// No beam is drawn when bottom is at or above the 20-row height, since its height would be
		// zero or negative.
		if (bottom >= fieldHeight) {
			return;
		}

		var go = (GameObject)Instantiate(m_beamPrefab);
		var t = go.transform;
		t.SetParent(transform, false);
		// The -0.5 offsets shift the beam by half a cell in x and y.
		t.localPosition = new Vector3(left - 0.5f, bottom - 0.5f, 0.0f);
		// For example, bottom 5 gives a beam 15 rows tall.
		float height = fieldHeight - bottom;
		Vector3 scale = new Vector3(range.m_y - range.m_x + 1, height, 1.0f);
		t.localScale = scale;
		var beam = go.GetComponent<Beam>();
		var color = Global.DVec4ToColor(display.Color(tetris.m_mino, 1f));
		beam.m_beamColor = color;
	}

	void Shadow() {
		var tetris = m_field.m_model.m_situation.m_tetris;
		m_shadowView.gameObject.SetActive(true);
		m_shadowView.SetTetris(tetris, false, false);

		// Any running shadow animation is stopped first, so two coroutines never drive the same
		// view.
		if (m_shadowCoroutine != null) {
			StopCoroutine(m_shadowCoroutine);
		}
		m_shadowCoroutine = StartCoroutine(ShadowAnim());
	}

	IEnumerator ShadowAnim() {
		const float duration = 1.0f;
		float acc = 0.0f;
		var display = m_field.m_display;
		var t = m_shadowView.gameObject.transform;
		var dc = m_shadowView.GetDefaultColor();
		// Over one second, the shadow grows from scale 1 to m_shadowTargetScale and fades from
		// half the view's alpha to 0.
		float a = m_shadowView.m_alpha / 2.0f;
		
		while (acc < duration)
		{
			acc += Time.deltaTime;
			// On the last frame f can exceed 1, but Mathf.Lerp clamps it to the 0 to 1 range.
			float f = acc / duration;
			float scale = Mathf.Lerp(1f, (float)display.m_shadowTargetScale, f);
			
			t.localScale = new Vector3(scale, scale, scale);
			
			var c = new Color(dc.r, dc.g, dc.b, Mathf.Lerp(a, 0f, f));
			m_shadowView.SetColor(c);
			
			// Yield return 0 waits one frame.
			yield return 0;
		}
		m_shadowView.gameObject.SetActive(false);
	}

	void Behave(BehaveType bt) {
		var display = m_field.m_display;
		switch (bt) {
		case BehaveType.HardDrop:
			if (display.m_dropBeam) {
				Beam();
			}
			break;
		case BehaveType.Lock:
			if (display.m_lockShadow) {
				Shadow();
			}
			break;
		}
	}

	void LockColor(LockDelayType t, double acc, double target) {
		// Tt is the fraction of lock delay used; for example, acc 0.25 of target 0.5 blends
		// halfway toward m_lockTargetColor.
		float tt = (float)(acc / target);
		var display = m_field.m_display;
		var defaultColor = m_dropView.GetDefaultColor();
		switch (t) {
		case LockDelayType.Accumulate:
			var targetColor = Global.DVec3ToColor(display.m_lockTargetColor, m_dropView.m_alpha);
			var c = Color.Lerp(defaultColor, targetColor, tt);
			m_dropView.SetColor(c);
			break;
		case LockDelayType.Interrupt:
		// Interrupt and Lock restore the default color.
		case LockDelayType.Lock:
			m_dropView.SetColor(defaultColor);
			break;
		}
	}

	void Start() {
		var display = m_field.m_display;
		var output = m_field.m_model.m_output;
		output.m_onPrepare += Prepare;
		output.m_onBehave += Behave;
		// This is checked only once, so toggling m_lockColor later does not affect this instance.
		if (display.m_lockColor) {
			output.m_onLockDelay += LockColor;
		}
	}

	void Update() {
		var situation = m_field.m_model.m_situation;
		if (situation == null) {
			return;
		}

		var display = m_field.m_display;

		m_dropView.SetTetris(situation.m_tetris, display.m_smoothMove, false);

		var ghost = situation.Ghost();
		var go = m_ghostView.gameObject;
		// The ghost is hidden when there is none or when the piece is within m_ghostDisappear rows
		// of it. For example, with a limit of 3, a piece at y 10 and a ghost at 7 hide it.
		if (ghost == null || situation.m_tetris.m_pos.m_y - ghost.m_pos.m_y <= display.m_ghostDisappear) {
			// ActiveSelf is checked so that SetActive runs only on a change.
			if (go.activeSelf) {
				go.SetActive(false);
			}
		} else {
			if (!go.activeSelf) {
				go.SetActive(true);
			}
			m_ghostView.SetTetris(situation.Ghost(), display.m_smoothMove, false);
		}
	}
}
