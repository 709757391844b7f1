/*
 * Replays a group of UI tweens and timed components every Time seconds. Start gathers the
 * UITweener, AutoActive_enabled and AutoDeactive_enabled components of each object in obj, and
 * Update launches Restart whenever no restart is pending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RestartTween : MonoBehaviour
{
	private void Start()
	{
		for (int i = 0; i < this.obj.Length; i++)
		{
			UITweener[] tweens = this.obj[i].GetComponents<UITweener>();
			for (int j = 0; j < tweens.Length; j++)
			{
				this.Tween.Add(tweens[j]);
			}
		}
		for (int k = 0; k < this.obj.Length; k++)
		{
			AutoActive_enabled[] actives = this.obj[k].GetComponents<AutoActive_enabled>();
			for (int l = 0; l < actives.Length; l++)
			{
				this.Active.Add(actives[l]);
			}
		}
		for (int m = 0; m < this.obj.Length; m++)
		{
			AutoDeactive_enabled[] deactives = this.obj[m].GetComponents<AutoDeactive_enabled>();
			for (int n = 0; n < deactives.Length; n++)
			{
				this.Deactive.Add(deactives[n]);
			}
		}
	}

	private void Update()
	{
		// t is cleared while Restart waits and set again at its end, so only one restart runs at a
		// time and restarts repeat back to back.
		if (this.t)
		{
			base.StartCoroutine(this.Restart());
			this.t = false;
		}
	}

	private IEnumerator Restart()
	{
		yield return new WaitForSeconds(this.Time);
		for (int i = 0; i < this.Tween.Count; i++)
		{
			this.Tween[i].ResetToBeginning();
			this.Tween[i].PlayForward();
		}
		for (int j = 0; j < this.Active.Count; j++)
		{
			this.Active[j].enabled = true;
		}
		for (int k = 0; k < this.Deactive.Count; k++)
		{
			// Re-enabling AutoDeactive_enabled reruns its OnEnable countdown.
			this.Deactive[k].enabled = true;
		}
		this.t = true;
		yield break;
	}

	public GameObject[] obj;

	public float Time = 2f;

	public List<UITweener> Tween = new List<UITweener>();

	public List<AutoActive_enabled> Active = new List<AutoActive_enabled>();

	public List<AutoDeactive_enabled> Deactive = new List<AutoDeactive_enabled>();

	private bool t = true;
}
