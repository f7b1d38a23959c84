/*
 * Plays short sound effects through a pool of AudioSource components, so several effects can
 * overlap up to the pool size. Each public Play method passes its clip and inspector volume to
 * PlayClip, which checks the saved audio setting and gives the clip to a free source. While the
 * game-over flag set through SetGameOverState is true, the jump, stomp, ball-jump and crushed
 * sounds are skipped. Instance is only assigned in Start, so it is null before this component's
 * Start has run.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    public AudioSource[] sources;
    bool canPlay;

    [Range(0,1)]public float buttonTapVolume = 1f;
    [Range(0, 1)] public float skinLockedVolume = 1f;
    [Range(0,1)]public float skinUnlockedVolume = 1f;
    [Range(0, 1)] public float jumpVolume = 1f;
    [Range(0, 1)] public float crystalCollectedVolume = 1f;
    [Range(0, 1)] public float stompVolume = 1f;
    [Range(0, 1)] public float ballJumpVolume = 1f;
    [Range(0, 1)] public float crushedVolume = 1f;
    [Range(0, 1)] public float fallingVolume = 1f;
    [Range(0, 1)] public float powerUpVolume = 1f;
    [Range(0, 1)] public float spikeRiseVolume = 1f;
    [Range(0, 1)] public float teleportVolume = 1f;

    public AudioClip buttonTapClip;
    public AudioClip skinLockedClip;
    public AudioClip skinUnlockedClip;
    public AudioClip jumpClip;
    public AudioClip crystalCollectClip;
    public AudioClip stompClip;
    public AudioClip ballJumpClip;
    public AudioClip crushedClip;
    public AudioClip fallingClip;
    public AudioClip powerUpClip;
    public AudioClip spikeRiseClip;
    public AudioClip teleportClip;

    /// <summary>
    /// Stays true until SetGameOverState(false) is called.
    /// </summary>
    bool inGameOver;

    void Start()
    {
        Instance = this;
    }

    public void PlayButtonClip()
    {
        PlayClip(buttonTapClip, buttonTapVolume, true);
    }

    public void PlaySkinLockedClip()
    {
        PlayClip(skinLockedClip, skinLockedVolume, true);
    }

    public void PlaySkinUnlockedClip()
    {
        PlayClip(skinUnlockedClip, skinUnlockedVolume, true);
    }

    public void playJumpClip()
    {
        if (!inGameOver)
            PlayClip(jumpClip, jumpVolume, false);
    }

    public void PlayCrystalCollectedClip()
    {
        PlayClip(crystalCollectClip, crystalCollectedVolume, false);
    }

    public void PlayStompClip()
    {
        if (!inGameOver)
            PlayClip(stompClip, stompVolume, false);
    }

    public void PlayBallJumpClip()
    {
        if (!inGameOver)
            PlayClip(ballJumpClip, ballJumpVolume, false);
    }

    public void PlayCrushedClip()
    {
        if (!inGameOver)
            PlayClip(crushedClip, crushedVolume, false);
    }

    public void PlayFallingClip()
    {
        PlayClip(fallingClip, fallingVolume, false);
    }

    public void PlayPowerUpClip()
    {
        PlayClip(powerUpClip, powerUpVolume, false);
    }

    public void PlaySpikeRiseClip()
    {
        PlayClip(spikeRiseClip, spikeRiseVolume, false);
    }

    public void PlayTeleportClip()
    {
        PlayClip(teleportClip, teleportVolume, false);
    }

    public void SetGameOverState(bool newState)
    {
        inGameOver = newState;
    }
    /// <summary>
    /// Scans the pool in array order, and the first idle source gets the clip and volume and starts
    /// playing. When canPlayDuplicate is false, reaching a busy source that already holds this clip
    /// ends the scan, so a repeated effect is dropped rather than stacked. Only busy sources ahead
    /// of the first idle one are checked. If every source is busy or the pool is empty, the request
    /// is dropped silently.
    /// </summary>
    void PlayClip(AudioClip clip, float volume, bool canPlayDuplicate)
    {
        if (!SaveManager.AudioEnabled || clip == null)
            return;
        foreach (AudioSource source in sources)
        {
            if (!source.isPlaying)
            {
                source.clip = clip;
                source.volume = volume;
                source.Play();
                break;
            }
            else if (source.clip == clip && !canPlayDuplicate)
            {
                break;
            }
        }
    }
}
