/*
 * Exposes appearance steps to be triggered separately: a warning marker, a dirt tween that then
 * destroys itself, and a rock.
 */
using UnityEngine;

public class ShowUpEffect : MonoBehaviour
{
	public void Warning()
	{
		this.suprise.SetActive(true);
	}

	public void ShowupEffect()
	{
		this.dirt.enabled = true;
		this.dirt.GetComponent<AutoDestroy>().enabled = true;
	}

	public void ShowRock()
	{
		this.rock.SetActive(true);
	}

	public TweenScale dirt;

	public GameObject suprise;

	public GameObject rock;
}
