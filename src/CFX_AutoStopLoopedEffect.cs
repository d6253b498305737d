/*
 * Counts down effectDuration seconds from each enable, then stops the particle system and its
 * children and disables any CFX_Demo_Translate.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoStopLoopedEffect : MonoBehaviour
{
	public float effectDuration = 2.5f;

	private float d;

	void OnEnable ()
	{
		d = effectDuration;
	}

	void Update ()
    {
		// Once d drops to zero or below it stays there, so the stop runs once per enable.
		if (d > 0)
		{
			d -= Time.deltaTime;
			if (d <= 0)
            {
                GetComponent<ParticleSystem>().Stop(true);

                //Stop animation if present
                CFX_Demo_Translate anim = gameObject.GetComponent<CFX_Demo_Translate>();
                if (anim != null)
                    anim.enabled = false;
			}
		}
	}
}
