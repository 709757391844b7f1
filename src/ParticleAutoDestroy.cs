/*
 * Tears down a particle effect. The serialized times hold one delay per child ParticleSystem, in
 * the same order, and destroyTime is the largest of them. DestroyParticle stops emission on each
 * emitting system and deactivates it after its own delay. The whole object is destroyed 0.1
 * seconds after the longest delay. With needAutoDestroy set, Start schedules only that final
 * destruction.
 */
using System.Collections;
using UnityEngine;

public class ParticleAutoDestroy : MonoBehaviour
{
	[SerializeField]
	private ParticleSystem[] pss;
	[SerializeField]
	private float[] times;
	[SerializeField]
	private bool[] flags;
	[SerializeField]
	private float destroyTime;
	public bool needAutoDestroy;

	private void Start()
	{
		Init();
	}

	private void Init()
	{
		pss = GetComponentsInChildren<ParticleSystem>();
		flags = new bool[pss.Length];
		for (int i = 0; i < flags.Length; i++)
		{
			flags[i] = false;
		}
		destroyTime = 0f;
		// Takes the maximum delay: {0.5, 2, 1} gives 2, and an empty array leaves 0.
		for (int j = 0; j < times.Length; j++)
		{
			if (times[j] >= destroyTime)
			{
				destroyTime = times[j];
			}
		}
		if (needAutoDestroy)
		{
			StartCoroutine(DelayDestroy(destroyTime));
		}
	}

	public void DestroyParticle()
	{
		for (int i = 0; i < pss.Length; i++)
		{
			if (pss[i].emission.enabled)
			{
				// times[i] pairs with pss[i] by index, so times must be at least as long as pss.
				StartCoroutine(DelayActive(pss[i], times[i]));
			}
		}
		StartCoroutine(DelayDestroy(destroyTime));
	}

	private IEnumerator DelayActive(ParticleSystem ps, float time)
	{
		ParticleSystem.EmissionModule em = ps.emission;
		em.enabled = false;
		yield return new WaitForSeconds(time);
		ps.gameObject.SetActive(false);
		yield break;
	}

	private IEnumerator DelayDestroy(float time)
	{
		yield return new WaitForSeconds(time + 0.1f);
		Destroy(gameObject);
		yield break;
	}
}
