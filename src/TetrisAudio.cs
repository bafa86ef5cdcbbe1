/*
 * Plays a one-shot sound for behaviour events from the field's model output. Start gets the
 * AudioSource on this object and subscribes Sound. ParseClip picks the clip for the behaviour
 * type, and a null result means silence.
 */
using UnityEngine;
using TetrisModel;

class TetrisAudio : MonoBehaviour
{
    public Field m_field;

    public AudioClip m_holdClip;
    public AudioClip m_horiClip;
    public AudioClip m_horiFailClip;
    public AudioClip m_softDropClip;
    public AudioClip m_hardDropClip;
    public AudioClip m_rotateClip;
    public AudioClip m_rotateFailClip;
    public AudioClip m_lockClip;

    AudioSource m_audio;

    void Start()
    {
        m_audio = GetComponent<AudioSource>();
        Output output = m_field.m_model.m_output;
        output.m_onBehave += Sound;
    }

    void Sound(BehaveType bt)
    {
        AudioClip clip = ParseClip(bt);

        // Types mapped to null, and clips left unassigned, play nothing.
        if (clip == null)
            return;

        m_audio.PlayOneShot(clip);
    }

    AudioClip ParseClip(BehaveType bt)
    {
        switch (bt)
        {
            case BehaveType.Hold:
                return this.m_holdClip;
            case BehaveType.Hori:
                // Successful horizontal moves make no sound; only failed ones have a clip.
                return null;
            case BehaveType.HoriFail:
                return this.m_horiFailClip;
            case BehaveType.SoftDrop:
                return this.m_softDropClip;
            case BehaveType.HardDrop:
                return this.m_hardDropClip;
            case BehaveType.Rotate:
                return this.m_rotateClip;
            case BehaveType.RotateFail:
                return this.m_rotateFailClip;
            case BehaveType.Lock:
                return this.m_lockClip;
            default:
                // Any other behaviour type is silent.
                return null;
        }
    }
}
