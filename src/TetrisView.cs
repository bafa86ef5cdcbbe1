/*
 * Shows one tetromino by activating the shape object for its kind and easing the transform toward
 * the target position and angle that SetTetris records. When SetTetris is called with smooth set,
 * Update closes the gap each frame; otherwise it jumps there at once. Awake fills the renderer
 * arrays that SetColor reads, coloring each shape from the field's display settings.
 */
using UnityEngine;
using Common;
using TetrisModel;

class TetrisView : MonoBehaviour {
	const float Epsilon = 0.02f;
	const float DoublePi = Mathf.PI * 2f;
	const float HalfPi = Mathf.PI / 2f;
	public Field m_field;
	public GameObject[] m_shapes = null;
	public MeshRenderer[][] m_mrs = null;
	public float m_rotSpeed = 20;
	public float m_moveSpeed = 20;
	public float m_alpha = 0.8f;

	Mino m_mino = Mino.None;
	Tetris m_targetTetris;
	Vector3 m_targetPos;
	float m_angle;
	float m_targetAngle;

	Mino Mino {
		set {
			// Hides the previously shown shape before showing the new one, so at most one shape is
			// active; None shows nothing.
			if (m_mino != Mino.None) {
				m_shapes[(int)m_mino].SetActive(false);
			}
			m_mino = value;
			if (m_mino != Mino.None) {
				m_shapes[(int)m_mino].SetActive(true);
			}
		}
	}

	public void SetTetris(Tetris t, bool smooth, bool centered) {
		if (t == null) {
			Mino = Mino.None;
			m_targetTetris = null;
			return;
		}
		// An equal target returns early, so repeated calls with the same piece do not restart the
		// motion.
		if (m_targetTetris != null && t == m_targetTetris) {
			return;
		}
		m_targetTetris = t.Clone() as Tetris;
		Mino = t.m_mino;
		var center = centered ? new DVec2() : t.Center();
		m_targetPos = new Vector3(t.m_pos.m_x + (float)(center.m_x), t.m_pos.m_y + (float)(center.m_y), transform.localPosition.z);
		// Orientation index n maps to n·π/2, so orient 3 gives 3π/2.
		m_targetAngle = g_orient2Rad[(int)t.m_orient];
		if (smooth) {
			return;
		}
		transform.localPosition = m_targetPos;
		m_angle = m_targetAngle;
		transform.localRotation = UTools.AngleZ2Quaternion(m_angle);
	}

	void Awake() {
		m_angle = 0;
		m_mrs = new MeshRenderer[m_shapes.Length][];
		// Starts at 1, so m_mrs[0] is never filled.
		for (int i = 1; i != m_shapes.Length; ++i) {
			m_mrs[i] = m_shapes[i].GetComponentsInChildren<MeshRenderer>(true);
			SetColor((Mino)i, GetDefaultColor((Mino)i));
		}
	}

	public void SetColor(Color color) {
		SetColor(m_mino, color);
	}

	void SetColor(Mino mino, Color color) {
		var display = m_field.m_display;
		foreach (var mr in m_mrs[(int)mino]) {
			mr.material.color = color;
		}
	}

	public Color GetDefaultColor() {
		return GetDefaultColor(m_mino);
	}

	Color GetDefaultColor(Mino mino) {
		var display = m_field.m_display;
		return Global.DVec4ToColor(display.Color(mino, m_alpha));
	}

	void Update() {
		if (m_mino == Mino.None) {
			return;
		}
		UpdatePos();
		UpdateOrient();
	}

	/// <summary>
	/// A gap below Epsilon on every axis counts as arrived and stops further movement.
	/// </summary>
	bool Omit(Vector3 v) {
		return Mathf.Abs(v.x) < Epsilon &&
			Mathf.Abs(v.y) < Epsilon &&
			Mathf.Abs(v.z) < Epsilon;
	}
	bool Omit(float v) {
		return Mathf.Abs(v) < Epsilon;
	}

	void UpdatePos() {
		Vector3 toTarget = m_targetPos - transform.localPosition;
		if (Omit(toTarget)) {
			return;
		}
		// The step is proportional to the remaining gap, giving an easing motion: with speed 20
		// and a 0.01 s frame, 20% of the gap is covered.
		Vector3 step = toTarget * m_moveSpeed;
		transform.localPosition += step * Time.deltaTime;
	}

	static float[] g_orient2Rad = {
		0.0f * HalfPi,
		1.0f * HalfPi,
		2.0f * HalfPi,
		3.0f * HalfPi
	};

	void UpdateOrient() {
		float toTarget = m_targetAngle - m_angle;
		if (Omit(toTarget)) {
			return;
		}
		// fix path
		if (toTarget < -Mathf.PI) {
			// When the gap exceeds π, m_angle shifts a full turn so the piece turns the short way:
			// from 3π/2 toward 0, toTarget −3π/2 becomes +π/2 with m_angle −π/2.
			m_angle -= DoublePi;
			toTarget += DoublePi;
		} else if (toTarget > Mathf.PI) {
			m_angle += DoublePi;
			toTarget -= DoublePi;
		}
		var step = toTarget * m_rotSpeed;
		m_angle += step * Time.deltaTime;
		transform.localRotation = UTools.AngleZ2Quaternion(m_angle);
	}
}
