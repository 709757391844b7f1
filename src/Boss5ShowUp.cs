/*
 * Fades out a group of particle systems after a one-second delay and then returns the object to
 * the pool. Start records each system's starting emission rate. Update counts down, then FadeOut
 * lowers every rate by twice its starting value per second, so each reaches zero in half a second.
 */
using System.Collections.Generic;
using UnityEngine;

public class Boss5ShowUp : MonoBehaviour
{
	[SerializeField]
	private List<ParticleSystem> particles;

	private List<float> emissionRateOverTimes = new List<float>();

	private List<float> emissionMaxRateOverTimes = new List<float>();

	private float startTime = 1f;

	private void Start()
	{
		foreach (ParticleSystem particle in particles)
		{
			emissionRateOverTimes.Add(particle.emission.rateOverTime.constantMax);
			// Both lists get the same starting value. The first is lowered over time, and the
			// second stays fixed as the step size.
			emissionMaxRateOverTimes.Add(particle.emission.rateOverTime.constantMax);
		}
	}

	private void Update()
	{
		if (startTime > 0f)
		{
			startTime -= Time.deltaTime;
		}
		else
		{
			FadeOut();
		}
	}

	private void FadeOut()
	{
		for (int i = 0; i < particles.Count; i++)
		{
			ParticleSystem.EmissionModule emission = particles[i].emission;
			emissionRateOverTimes[i] -= emissionMaxRateOverTimes[i] * Time.deltaTime * 2f;
			emission.rateOverTime = emissionRateOverTimes[i];
			if (emissionRateOverTimes[i] <= 0f)
			{
				// Despawning happens as soon as any system's rate reaches zero.
				LevelManager.Instance.enemySpawnPool.Despawn(base.transform);
			}
		}
	}
}
