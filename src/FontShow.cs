/*
 * Shows a number as a row of pooled digit sprites and animates that row with NGUI tweens. Show
 * must run first: it spawns one sprite per digit, names each sprite by color, and records the
 * first digit's position in firstP, which BuildCombo and BuildCritical use to place their extra
 * sign. One Build method then chains position, scale and alpha tweens whose last finish callback
 * is DestorySelf. DestorySelf despawns the pooled children and moves this object under the pool.
 * FixedUpdate limits the downward speed of rigid whenever it is non-null.
 */
using System.Collections.Generic;
using UnityEngine;

public class FontShow : MonoBehaviour
{
	/// <summary>
	/// Horizontal gap in local units between neighbouring digits.
	/// </summary>
	public float width;
	/// <summary>
	/// Scale curve for the pop-in in BuildMiss.
	/// </summary>
	public AnimationCurve curve;
	private Rigidbody rigid;
	private List<GameObject> labels = new List<GameObject>();
	private Vector3 firstP = Vector3.zero;

	public FontShow()
	{
	}

	public void Show(int number, FONT_COLOR_ENUM fontColor)
	{
		base.transform.localScale = Vector3.one;
		this.firstP = Vector3.zero;
		// The number must be non-negative: a '-' character would reach int.Parse and throw.
		char[] digits = number.ToString().ToCharArray();
		for (int i = 0; i < digits.Length; i++)
		{
			GameObject label = LevelManager.Instance.uiFontPool.Spawn("HurtSprite").gameObject;
			this.labels.Add(label);
			label.transform.parent = base.transform;
			label.transform.localPosition = Vector3.zero;
			label.transform.localScale = new Vector3(1f, 1f, 1f);
			UISprite sprite = label.GetComponent<UISprite>();
			sprite.spriteName = this.GetTextName(int.Parse(digits[i].ToString()), fontColor);
			sprite.alpha = 1f;
			// Each digit fades on its own from 1 to 0 over 1.2 seconds.
			TweenAlpha tweenAlpha = UITweener.Begin<TweenAlpha>(label, 1.2f, 0f);
			tweenAlpha.from = 1f;
			tweenAlpha.to = 0f;
			// The first digit stays at the origin and becomes firstP; digit i sits i*width to its
			// right. With width 30, "125" places digits at x = 0, 30 and 60.
			if (i == 0)
			{
				this.firstP = sprite.transform.localPosition;
			}
			else
			{
				sprite.transform.localPosition = this.firstP + new Vector3(i * this.width, 0f, 0f);
			}
		}
	}

	public string GetTextName(int num, FONT_COLOR_ENUM fontColor)
	{
		// The color picks a sprite prefix: red with 7 gives "com_7". Any color not listed falls
		// back to "nor_", the same as gray.
		if (fontColor == FONT_COLOR_ENUM.font_color_Y)
		{
			return $"3hit_{num}";
		}
		else if (fontColor == FONT_COLOR_ENUM.font_color_red)
		{
			return $"com_{num}";
		}
		else if (fontColor == FONT_COLOR_ENUM.font_color_darkred)
		{
			return $"cri_{num}";
		}
		else if (fontColor == FONT_COLOR_ENUM.font_color_gray)
		{
			return $"nor_{num}";
		}
		else if (fontColor == FONT_COLOR_ENUM.font_color_purple)
		{
			return $"ski_{num}";
		}
		else
		{
			return $"nor_{num}";
		}
	}

	public void DestorySelf()
	{
		// GetComponentsInChildren also returns this object's own transform, so it is checked
		// against the pool as well.
		Transform[] children = base.GetComponentsInChildren<Transform>();
		foreach (Transform item in children)
		{
			if (LevelManager.Instance.uiFontPool.IsSpawned(item))
			{
				LevelManager.Instance.uiFontPool.Despawn(item);
			}
			item.parent = LevelManager.Instance.uiFontPool.transform;
		}
		// Removes the tweens the Build methods added, so a reused object starts without old
		// tweens; Destroy takes effect at the end of the frame.
		UITweener[] tweeners = base.transform.GetComponents<UITweener>();
		for (int j = tweeners.Length - 1; j >= 0; j--)
		{
			UnityEngine.Object.Destroy(tweeners[j]);
		}
		base.transform.parent = LevelManager.Instance.uiFontPool.transform;
	}

	public void BuildCombo()
	{
		// The combo sign sits 210 left of and 8 above the first digit. The whole row then shifts
		// by (-30, 100) and slides 50 right while fading in over 0.3 seconds.
		GameObject comboSign = LevelManager.Instance.uiFontPool.Spawn("SpriteCombo").gameObject;
		comboSign.transform.parent = base.transform;
		comboSign.transform.localPosition = Vector3.zero;
		comboSign.transform.localPosition += this.firstP + new Vector3(-210f, 8f, 0f);
		comboSign.transform.localScale = Vector3.one;
		base.transform.localPosition += new Vector3(-30f, 100f, 0f);
		TweenPosition tweenPosition = base.gameObject.AddComponent<TweenPosition>();
		tweenPosition.from = base.transform.localPosition;
		tweenPosition.to = base.transform.localPosition + new Vector3(50f, 0f, 0f);
		tweenPosition.SetOnFinished(new EventDelegate.Callback(this.ComboMoveMiddleCallBack));
		tweenPosition.duration = 0.3f;
		tweenPosition.PlayForward();
		TweenAlpha tweenAlpha = base.gameObject.AddComponent<TweenAlpha>();
		tweenAlpha.from = 0f;
		tweenAlpha.to = 1f;
		tweenAlpha.duration = 0.3f;
		tweenAlpha.PlayForward();
	}

	private void ComboMoveMiddleCallBack()
	{
		// Holds the row still for 0.3 seconds before the exit leg starts.
		base.StartCoroutine(this.ComboWaitEnd(0.3f));
	}

	private System.Collections.IEnumerator ComboWaitEnd(float time)
	{
		yield return new WaitForSeconds(time);
		// Reuses the tweens BuildCombo added, so this depends on BuildCombo having run.
		// SetOnFinished replaces the earlier callback, so this 0.5-second leg (100 further right,
		// fading out) ends in DestorySelf instead of starting the pause again.
		TweenPosition tweenPosition = base.gameObject.GetComponent<TweenPosition>();
		tweenPosition.from = base.transform.localPosition;
		tweenPosition.to = base.transform.localPosition + new Vector3(100f, 0f, 0f);
		tweenPosition.SetOnFinished(new EventDelegate.Callback(this.DestorySelf));
		tweenPosition.duration = 0.5f;
		tweenPosition.ResetToBeginning();
		tweenPosition.PlayForward();
		TweenAlpha tweenAlpha = base.gameObject.GetComponent<TweenAlpha>();
		tweenAlpha.from = 1f;
		tweenAlpha.to = 0f;
		tweenAlpha.duration = 0.5f;
		tweenAlpha.ResetToBeginning();
		tweenAlpha.PlayForward();
		yield break;
	}

	public void BuildMiss()
	{
		// Rises 100 units over one second and scales from zero to one along curve. The alpha fade
		// waits 0.5 seconds, so it covers only the second half of the rise. The position tween's
		// finish ends the effect.
		TweenPosition tweenPosition = UITweener.Begin<TweenPosition>(base.gameObject, 1f, 0f);
		tweenPosition.from = base.transform.localPosition;
		tweenPosition.to = base.transform.localPosition + new Vector3(0f, 100f, 0f);
		tweenPosition.duration = 1f;
		tweenPosition.PlayForward();
		tweenPosition.SetOnFinished(new EventDelegate.Callback(this.DestorySelf));
		TweenScale tweenScale = UITweener.Begin<TweenScale>(base.gameObject, 1f, 0f);
		tweenScale.from = Vector3.zero;
		tweenScale.to = Vector3.one;
		tweenScale.animationCurve = this.curve;
		TweenAlpha tweenAlpha = UITweener.Begin<TweenAlpha>(base.gameObject, 0.5f, 0f);
		tweenAlpha.from = 1f;
		tweenAlpha.to = 0f;
		tweenAlpha.delay = 0.5f;
		tweenAlpha.PlayForward();
	}

	public void BuildNormal()
	{
		// Rises 200 units over 1.2 seconds, the same length as the per-digit fades, then cleans
		// up.
		TweenPosition tweenPosition = UITweener.Begin<TweenPosition>(base.gameObject, 1.2f, 0f);
		tweenPosition.from = base.transform.localPosition;
		tweenPosition.to = base.transform.localPosition + Vector3.up * 200f;
		tweenPosition.SetOnFinished(new EventDelegate.Callback(this.DestorySelf));
	}

	public void BuildCritical()
	{
		// The critical sign is drawn at 0.8 scale, 100 left of the first digit. The whole object
		// pops from 0.2 to 2 scale in 0.3 seconds before CriticalCallBack runs.
		GameObject criticalSign = LevelManager.Instance.uiFontPool.Spawn("CriticalFont").gameObject;
		criticalSign.transform.parent = base.transform;
		criticalSign.transform.localPosition = Vector3.zero;
		criticalSign.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		criticalSign.transform.localPosition = this.firstP + new Vector3(-100f, 0f, 0f);
		base.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
		TweenScale tweenScale = base.gameObject.AddComponent<TweenScale>();
		tweenScale.from = new Vector3(0.2f, 0.2f, 0.2f);
		tweenScale.to = new Vector3(2f, 2f, 2f);
		tweenScale.duration = 0.3f;
		tweenScale.SetOnFinished(new EventDelegate.Callback(this.CriticalCallBack));
		tweenScale.PlayForward();
	}

	private void CriticalCallBack()
	{
		// Second stage: over 0.5 seconds the object fades out and rises 100 units, and the alpha
		// tween's finish calls DestorySelf.
		TweenAlpha tweenAlpha = base.gameObject.AddComponent<TweenAlpha>();
		tweenAlpha.from = 1f;
		tweenAlpha.to = 0f;
		tweenAlpha.duration = 0.5f;
		tweenAlpha.SetOnFinished(new EventDelegate.Callback(this.DestorySelf));
		tweenAlpha.PlayForward();
		TweenPosition tweenPosition = base.gameObject.AddComponent<TweenPosition>();
		tweenPosition.from = base.transform.localPosition;
		tweenPosition.to = base.transform.localPosition + new Vector3(0f, 100f, 0f);
		tweenPosition.duration = 0.5f;
		tweenPosition.ResetToBeginning();
		tweenPosition.PlayForward();
	}

	private void FixedUpdate()
	{
		if (this.rigid != null)
		{
			Vector3 velocity = this.rigid.velocity;
			// Only falling speed is capped, at 1.5 units per second; sideways and upward velocity
			// are left as they are.
			if (velocity.y <= -1.5f)
			{
				velocity.y = -1.5f;
				this.rigid.velocity = velocity;
			}
		}
	}
}
