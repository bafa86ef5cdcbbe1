/*
 * Plays looping background music, choosing the clip by using the BgmType value as an index into
 * m_bgms.
 */
using UnityEngine;
using Common;

class BgmMgr : USingleton<BgmMgr> {
	public AudioClip[] m_bgms;
	
	AudioSource m_source;

	protected override void EnterNewScene() {
		m_source = GetComponent<AudioSource>();
		m_source.loop = true;
	}

    public void PlayBgm(BgmType bgm) {
        m_source.clip = m_bgms[(int)bgm];
        m_source.Play();
    }
}
