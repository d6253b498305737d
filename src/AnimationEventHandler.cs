/*
 * Plays the two punch clips and the sleeping clip through the AudioManager singleton, reading each
 * clip from the GameAssetHelper singleton at call time.
 */
using UnityEngine;

public class AnimationEventHandler : MonoBehaviour
{
    public void AttackLeft()
    {
        Singleton<AudioManager>.Instance.playSound(Singleton<GameAssetHelper>.Instance.audioInteractionPunch1);
    }

    public void AttackRight()
    {
        Singleton<AudioManager>.Instance.playSound(Singleton<GameAssetHelper>.Instance.audioInteractionPunch2);
    }
    
    public void Sleep()
    {
        Singleton<AudioManager>.Instance.playSound(Singleton<GameAssetHelper>.Instance.audioSleeping);
    }
}
