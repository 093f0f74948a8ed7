/*
 * Plays the player's jump sound, using the character's own clip when the character sound system
 * allows it. Otherwise it fires the "JumpPlayEvent" MasterAudio custom event at the player's
 * position. Both paths need allowPlayJump and effects switched on.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class PlayerSoundPlay : MonoBehaviour
{
    [SerializeField]
    private AudioSource jump1;

    [SerializeField]
    private AudioSource jump2;

    [SerializeField]
    private AudioSource jump3;

    [SerializeField]
    private AudioSource jump4;

    [SerializeField]
    private AudioSource jump5;

    [SerializeField]
    private AudioSource jump6;

    [SerializeField]
    private AudioSource jump7;

    [SerializeField]
    private AudioSource jump8;

    [SerializeField]
    private CustomEventSend customEventSend;

    [SerializeField]
    private MasterAudioGroup masterAudioGroup;

    public bool allowPlayJump;

    public void ResetPitchAudio()
    {
        MasterAudio.Instance.ClearSounGroup("Jump_1");
    }

    public void PlayJumpSound()
    {
        // The character check runs only after the flags pass. When it plays a clip it returns
        // true, and the MasterAudio event is skipped.
        if (allowPlayJump &&
            SoundExtensions.IsEffectsOn &&
            !isPlayCustomJumpSound() &&
            SoundExtensions.IsEffectsOn)
        {
            MasterAudio.FireCustomEvent("JumpPlayEvent", transform.position, true);
        }
    }

    /// <summary>
    /// Queries the character sound system only when one has been instantiated. When it allows
    /// playback, the returned source plays through SoundExtensions and the jump counts as handled.
    /// </summary>
    private bool isPlayCustomJumpSound()
    {
        if (PlayerController.Instance.isCharacterSoundInstantiate)
        {
            bool isAllow;
            AudioSource source = PlayerController.Instance.CharacterSoundSystem.CharacterPlayJumpAudio(out isAllow);
            if (isAllow)
            {
                SoundExtensions.PlayEffect(source, true);
                return true;
            }
            return false;
        }
        else
            return false;
    }
}
