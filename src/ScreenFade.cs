/*
 * Fades the camera view to or from fadeColor by drawing a full-screen quad after rendering while a
 * fade runs. FadeIn and FadeOut are coroutines the caller must start, and each updates alpha once
 * per frame before calling its callback.
 */
using System;
using System.Collections;
using UnityEngine;

public class ScreenFade : MonoBehaviour
{
	public IEnumerator FadeIn(Action onFadeIn)
	{
		float elapsedTime = 0f;
		this.fadeMaterial.color = this.fadeColor;
		Color color = this.fadeColor;
		this.isFading = true;
		// The screen stays fully covered for one second before the fade-in starts.
		yield return new WaitForSeconds(1f);
		while (elapsedTime < this.fadeTime)
		{
			yield return this.fadeInstruction;
			elapsedTime += Time.deltaTime;
			color.a = 1f - Mathf.Clamp01(elapsedTime / this.fadeTime);
			this.fadeMaterial.color = color;
		}
		this.isFading = false;
		if (onFadeIn != null)
		{
			onFadeIn();
		}
		yield break;
	}

	public IEnumerator FadeOut(Action onFadeOut)
	{
		float elapsedTime = 0f;
		this.fadeMaterial.color = this.fadeColor;
		Color color = this.fadeColor;
		this.isFading = true;
		while (elapsedTime < this.fadeTime)
		{
			yield return this.fadeInstruction;
			elapsedTime += Time.deltaTime;
			color.a = Mathf.Clamp01(elapsedTime / this.fadeTime);
			this.fadeMaterial.color = color;
		}
		yield return new WaitForSeconds(0.5f);
		if (onFadeOut != null)
		{
			// The overlay is switched off only when a callback is given, so a fade-out without one
			// leaves the screen covered.
			this.isFading = false;
			onFadeOut();
		}
		yield break;
	}

	private void OnPostRender()
	{
		if (this.isFading)
		{
			this.fadeMaterial.SetPass(0);
			GL.PushMatrix();
			// Orthographic 0..1 coordinates make the quad span the whole viewport.
			GL.LoadOrtho();
			GL.Color(this.fadeMaterial.color);
			GL.Begin(GL.QUADS);
			GL.Vertex3(0f, 0f, -12f);
			GL.Vertex3(0f, 1f, -12f);
			GL.Vertex3(1f, 1f, -12f);
			GL.Vertex3(1f, 0f, -12f);
			GL.End();
			GL.PopMatrix();
		}
	}

	[SerializeField]
	private Material fadeMaterial;

	private bool isFading;

	public float fadeTime = 1f;

	public Color fadeColor = new Color(0.01f, 0.01f, 0.01f, 1f);

	private YieldInstruction fadeInstruction = new WaitForEndOfFrame();
}
