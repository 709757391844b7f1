/*
 * Sets the renderer's shared material to renderQueue every frame, in edit mode as well. Because
 * the material is shared, every renderer using it gets this queue. With runOnlyOnce, the component
 * disables itself in play mode after the first apply.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SZUIRenderQueue : MonoBehaviour
{
	public int renderQueue = 3000;
	public bool runOnlyOnce;
	private Renderer render;

	private void Start()
	{
		render = GetComponent<Renderer>();
		Update();
	}

	private void Update()
	{
		if (render != null && render.sharedMaterial != null)
		{
			render.sharedMaterial.renderQueue = renderQueue;
		}
		if (runOnlyOnce && Application.isPlaying)
		{
			base.enabled = false;
		}
	}
}
