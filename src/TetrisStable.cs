/*
 * Redraws the hold view and the preview views from the model's situation on ready and prepare
 * events.
 */
using UnityEngine;
using TetrisModel;

class TetrisStable : MonoBehaviour {
	public Field m_field;
	public TetrisView m_holdView;
	public TetrisView[] m_previewView;

	void Refresh() {
		var s = m_field.m_model.m_situation;
		m_holdView.SetTetris(s.m_hold, false, true);
		var minos = s.m_preview.ToArray();
		// Only as many preview views as both the array and the queue allow are filled, each in
		// orientation N; any extra views keep their previous piece.
		for (int i = 0, count = Mathf.Min(m_previewView.Length, minos.Length); i != count; ++i) {
			m_previewView[i].SetTetris(new Tetris(minos[i], Orient.N), false, true);
		}
	}

	void Start() {
		var output = m_field.m_model.m_output;
		output.m_onReady += Refresh;
		output.m_onPrepare += Refresh;
	}
}
