/*
 * Fades the alpha of the "_TintColor" colour on this renderer's material from 1 down to 0 and then
 * jumps back to 1, so the fade repeats for as long as the component is enabled. Enabling the
 * component starts the fade again at full opacity.
 */
using UnityEngine;

public class AlphatoZero1 : MonoBehaviour
{

    MeshRenderer render;
    public float alpha = 1;
    [Range(0, 5)]
    public float speed =1;

    void Awake()
    {
        render = GetComponent<MeshRenderer>();
    }
          private void OnEnable()
    {
        alpha = 1;
        render.material.SetColor("_TintColor", new Color(render.material.GetColor("_TintColor").r, render.material.GetColor("_TintColor").g, render.material.GetColor("_TintColor").b,alpha));
        
    }
    
    void Update()
    {

        // The alpha is lowered by speed per second and wraps to 1 once it reaches 0. For example,
        // a speed of 2 gives one fade every 0.5 s.
        if (alpha > 0)
        {
            alpha -= Time.deltaTime * speed;
            if (alpha <= 0) { 
                alpha=1;
               }
        }
        ChangeAlpha();

    }

    void ChangeAlpha()
    {
		render.material.SetColor("_TintColor", new Color(render.material.GetColor("_TintColor").r, render.material.GetColor("_TintColor").g, render.material.GetColor("_TintColor").b, alpha));
	}
}
