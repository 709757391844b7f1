/*
 * Small self-timing behaviours for effects and UI. They hide an object after a delay, destroy an
 * object or return it to a spawn pool after its lifetime, flicker a light briefly, and shake a
 * transform. Each starts its timer in OnEnable or Start, so pooled objects restart the timer every
 * time they are reactivated.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutoDeactive_enabled : MonoBehaviour
{
	private void OnEnable()
	{
		base.StartCoroutine("Show");
	}

	private void OnDisable()
	{
		// Stopped by name, so the routine started in OnEnable ends even when only the behaviour
		// is disabled, which alone does not halt coroutines.
		base.StopCoroutine("Show");
	}

	private IEnumerator Show()
	{
		yield return new WaitForSeconds(this.delay);
		this.show.SetActive(false);
		// Disabling itself fires OnDisable, and enabling the behaviour again later reruns the
		// countdown.
		base.enabled = false;
		yield break;
	}

	public GameObject show;

	public float delay = 1f;
}

public class AutoDestroy : MonoBehaviour
{
	private void OnEnable()
	{
		UnityEngine.Object.Destroy(base.gameObject, this.delayTime);
	}

	public float delayTime;
}

public class AutoLight : MonoBehaviour
{
	public float IntensityMAX = 8f;

	public float IntensityMIN;

	public float speed;

	private float time = 0.5f;

	private float startTime;

	private Light autoLight;

	private void OnEnable()
	{
		if (!this.autoLight)
		{
			this.autoLight = base.GetComponent<Light>();
		}
		// Starts at 8 each time, regardless of IntensityMAX, before Update takes over.
		this.autoLight.intensity = 8f;
		this.startTime = Time.time;
	}

	private void Update()
	{
		if (Time.time - this.startTime <= this.time)
		{
			// Maps the sine from -1..1 onto IntensityMIN..IntensityMAX with a period of speed
			// seconds; with speed 0.1 it cycles ten times a second, and once time (0.5 s) has
			// passed the light is switched off.
			this.autoLight.intensity = this.IntensityMIN + (1f + Mathf.Sin(Time.time / this.speed * Mathf.PI * 2f)) * 0.5f * (this.IntensityMAX - this.IntensityMIN);
			return;
		}
		this.autoLight.intensity = 0f;
	}
}

public class AutoRelaseSelf : MonoBehaviour
{
	public float lifeTime = 2f;

	private float startTime;

	private bool autoRelase;

	private void OnEnable()
	{
		this.startTime = Time.time;
		this.autoRelase = true;
	}

	private void OnDisable()
	{
		this.startTime = 0f;
		this.autoRelase = false;
	}

	public void StartAutoRelease()
	{
		this.startTime = Time.time;
		this.autoRelase = true;
	}

	private void AutoRelease()
	{
		this.startTime = 0f;
		this.autoRelase = false;
		// Anything the player pool did not spawn is despawned through the enemy pool.
		if (PlayerController.playerSpawnPool.IsSpawned(base.transform))
		{
			PlayerController.playerSpawnPool.Despawn(base.transform);
			return;
		}
		LevelManager.Instance.enemySpawnPool.Despawn(base.transform);
	}

	private void Update()
	{
		if (Time.time - this.startTime >= this.lifeTime && this.autoRelase)
		{
			this.AutoRelease();
		}
	}
}

public class AutoReleaseUI : MonoBehaviour
{
	public float lifeTime = 2f;

	private void OnEnable()
	{
		base.StartCoroutine("AutoRelease");
	}

	private void OnDisable()
	{
		// Stopped by name, so the routine started in OnEnable ends.
		base.StopCoroutine("AutoRelease");
	}

	private IEnumerator AutoRelease()
	{
		yield return new WaitForSeconds(this.lifeTime);
		// Without a LevelManager there is no UI pool, so the object is destroyed instead.
		if (LevelManager.Instance)
		{
			LevelManager.Instance.uiPool.Despawn(base.transform);
		}
		else
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		yield break;
	}
}

public class autoshake : MonoBehaviour
{
	private void Start()
	{
		this.atime = Time.time;
	}

	private void Update()
	{
		if (this.t)
		{
			base.StartCoroutine(this.shake());
			this.t = false;
		}
	}

	private IEnumerator shake()
	{
		yield return new WaitForSeconds(this.Delay);
		// With DurTime 1 this runs 10 steps 0.01 s apart; each offset is scaled by DurTime minus
		// the seconds since Start, so the shake shrinks as time passes.
		for (int i = 0; i < Mathf.Round(this.DurTime * 10f); i++)
		{
			this.RangeX = UnityEngine.Random.Range(this.PowerX / -2f, this.PowerX / 2f) * (this.DurTime - (Time.time - this.atime));
			this.RangeY = UnityEngine.Random.Range(this.PowerY / -2f, this.PowerY / 2f) * (this.DurTime - (Time.time - this.atime));
			base.transform.localPosition = new Vector3(this.RangeX, this.RangeY, 0f);
			yield return new WaitForSeconds(this.DurTime / 100f);
		}
		// Ends centred on the parent.
		base.transform.localPosition = Vector3.zero;
		yield break;
	}

	public float Delay;

	public float PowerX;

	public float PowerY;

	public float DurTime;

	private float RangeX;

	private float RangeY;

	private float atime;

	private bool t = true;
}
