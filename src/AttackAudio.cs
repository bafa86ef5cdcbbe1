/*
 * Plays one sound for each attack that the field's model reports. Start subscribes Sound to the
 * model's attack event, and ParseClip picks the clip. The all-clear clip comes first, then a combo
 * clip, then a clip chosen by attack type.
 */
using System;
using TetrisModel;

using UnityEngine;

class AttackAudio : MonoBehaviour {
    public Field m_field;
    public AudioSource m_attackAudio;
    public AudioClip m_allClearClip;
    public AudioClip[] m_comboClips;
    public AudioClip[] m_attackClips;

    void Start() {
        m_field.m_model.m_output.m_onAttack += Sound;
    }

    void Sound(Attacker a) {
        AudioClip clip = ParseClip(a);
        if (clip == null) { return; }
        m_attackAudio.PlayOneShot(clip);
    }

    AudioClip ParseClip(Attacker a) {
        if (a.m_allClear) { return m_allClearClip; }
        // Combo counts past the end of the array reuse the last combo clip. Only an index above 2
        // plays a combo clip, so combos 0 to 2 fall through to the attack-type clip.
        int clipIndex0 = Math.Min(a.m_combo, this.m_comboClips.Length - 1);
        if (clipIndex0 > 2) { return m_comboClips[clipIndex0]; }
        switch (a.m_attackType) {
        case AttackType.None: { return null; }
        // The first clip belongs to attack type value 1, because None has already returned no
        // clip.
        default: { return m_attackClips[(int)a.m_attackType - 1]; }
        }
    }
}
