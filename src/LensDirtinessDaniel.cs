/*
 * Camera image effect that adds bloom combined with a dirt texture, using a three-pass shader.
 * OnRenderImage runs pass 0 with gain and threshold into a temporary texture. It then halves that
 * texture four times with Downsample and blurs it eight times with Bloom at growing offsets, both
 * through pass 1. Pass 2 combines the source with the bloom, dirt texture, dirtiness and tint into
 * the destination. Each helper swaps its ref texture for a new temporary and releases the old one,
 * so only one temporary is left to release at the end.
 */
using UnityEngine;

[AddComponentMenu("Image Effects/Lens Dirtiness")]
[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
public class LensDirtinessDaniel : MonoBehaviour
{
	protected const string kShaderName = "Hidden/LensDirtinessDaniel";
	public Texture2D dirtinessTexture;
	public Color bloomColor = Color.white;
	[Range(0f, 10f)]
	public float bloomSize = 3f;
	[Range(0f, 10f)]
	public float dirtiness = 2f;
	[Range(0f, 10f)]
	public float gain = 1f;
	[Range(0f, 1f)]
	public float threshold = 0.7f;
	private Material material;
	[SerializeField]
	protected bool sceneColorsBloom;
	private Shader shader;
	public bool showScreenControls;

	protected RenderTextureFormat CurrentFormat
	{
		get
		{
			// ARGB32 keeps full color for scene-color bloom; R8 stores a single channel in a
			// quarter of the memory.
			if (sceneColorsBloom)
			{
				return RenderTextureFormat.ARGB32;
			}
			else
			{
				return RenderTextureFormat.R8;
			}
		}
	}

	public bool SceneColorsBloom
	{
		get
		{
			return sceneColorsBloom;
		}
		set
		{
			// Keywords are applied again only when the value actually changes.
			if (sceneColorsBloom != value)
			{
				sceneColorsBloom = value;
				SetBloomColorKeyword();
			}
		}
	}

	protected void Bloom(ref RenderTexture original, int iteration)
	{
		RenderTexture temporary = RenderTexture.GetTemporary(original.width, original.height, 0, CurrentFormat);
		// The offset grows with screen width and iteration: with bloomSize 3, a width of 1000 and
		// iteration 2, every component is 3*1000*0.001*2 = 6.
		material.SetVector("_Offset", bloomSize * Screen.width * 0.001f * iteration * Vector4.one);
		Graphics.Blit(original, temporary, material, 1);
		// The input is released right after the blit, and the caller's variable now refers to the
		// result.
		RenderTexture.ReleaseTemporary(original);
		original = temporary;
	}

	protected void Configure()
	{
		// Runs every frame but only builds the shader and material when one of them is missing.
		if (shader == null || material == null)
		{
			shader = Shader.Find(kShaderName);
			if (shader == null)
			{
				Debug.Log("#ERROR# LensDirtinessDaniel Shader not found");
			}
			// DontSave keeps the material out of saved scenes and out of asset unloading, which is
			// why OnDestroy destroys it explicitly.
			material = new Material(shader)
			{
				hideFlags = HideFlags.DontSave
			};
			SetBloomColorKeyword();
		}
	}

	protected void Downsample(ref RenderTexture original)
	{
		// Integer halving: 1920x1080 becomes 120x67 after four passes (height 540, 270, 135, 67).
		RenderTexture temporary = RenderTexture.GetTemporary(original.width / 2, original.height / 2, 0, CurrentFormat);
		material.SetVector("_Offset", 0.25f * Vector4.one);
		Graphics.Blit(original, temporary, material, 1);
		RenderTexture.ReleaseTemporary(original);
		original = temporary;
	}

	protected void OnDestroy()
	{
		if (material == null)
		{
			return;
		}
		// Destroy is deferred and only usable in play mode; in edit mode the material must go
		// through DestroyImmediate.
		if (Application.isPlaying)
		{
			Destroy(material);
		}
		else
		{
			DestroyImmediate(material);
		}
	}

	private void OnGUI()
	{
		if (showScreenControls)
		{
			float x = 150f;
			GUI.Box(new Rect(15f, 15f, 250f, 200f), string.Empty);
			GUI.Label(new Rect(25f, 25f, 100f, 20f), "Gain= " + gain.ToString("0.0"));
			gain = GUI.HorizontalSlider(new Rect(x, 30f, 100f, 20f), gain, 0f, 10f);
			GUI.Label(new Rect(25f, 45f, 100f, 20f), "Threshold= " + threshold.ToString("0.0"));
			threshold = GUI.HorizontalSlider(new Rect(x, 50f, 100f, 20f), threshold, 0f, 10f);
			GUI.Label(new Rect(25f, 65f, 100f, 20f), "Bloom Size= " + bloomSize.ToString("0.0"));
			bloomSize = GUI.HorizontalSlider(new Rect(x, 70f, 100f, 20f), bloomSize, 0f, 10f);
			GUI.Label(new Rect(25f, 85f, 100f, 20f), "Dirtiness= " + dirtiness.ToString("0.0"));
			dirtiness = GUI.HorizontalSlider(new Rect(x, 90f, 100f, 20f), dirtiness, 0f, 10f);
			GUI.Label(new Rect(25f, 125f, 100f, 20f), "R= " + (bloomColor.r * 255f).ToString("0."));
			// Each slider is tinted with its own channel, then the color is reset to white so the
			// next control is not tinted.
			GUI.color = new Color(bloomColor.r, 0f, 0f);
			bloomColor.r = GUI.HorizontalSlider(new Rect(x, 130f, 100f, 20f), bloomColor.r, 0f, 1f);
			GUI.color = Color.white;
			GUI.Label(new Rect(25f, 145f, 100f, 20f), "G= " + (bloomColor.g * 255f).ToString("0."));
			GUI.color = new Color(0f, bloomColor.g, 0f);
			bloomColor.g = GUI.HorizontalSlider(new Rect(x, 150f, 100f, 20f), bloomColor.g, 0f, 1f);
			GUI.color = Color.white;
			GUI.Label(new Rect(25f, 165f, 100f, 20f), "R= " + (bloomColor.b * 255f).ToString("0."));
			GUI.color = new Color(0f, 0f, bloomColor.b);
			bloomColor.b = GUI.HorizontalSlider(new Rect(x, 170f, 100f, 20f), bloomColor.b, 0f, 1f);
			GUI.color = Color.white;
			// Setting the property rather than the field also switches the shader keywords.
			SceneColorsBloom = GUI.Toggle(new Rect(25f, 185f, 200f, 20f), SceneColorsBloom, "Scene colors bloom");
		}
	}

	protected void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		Configure();
		material.SetFloat("_Gain", gain);
		material.SetFloat("_Threshold", threshold);
		RenderTexture temporary = RenderTexture.GetTemporary(source.width, source.height, 0, CurrentFormat);
		Graphics.Blit(source, temporary, material, 0);
		for (int i = 0; i < 4; i++)
		{
			Downsample(ref temporary);
		}
		for (int j = 1; j <= 8; j++)
		{
			Bloom(ref temporary, j);
		}
		material.SetTexture("_Bloom", temporary);
		material.SetFloat("_Dirtiness", dirtiness);
		material.SetColor("_BloomColor", bloomColor);
		material.SetTexture("_DirtinessTexture", dirtinessTexture);
		// The final pass reads the untouched source again and takes the blurred result through
		// _Bloom.
		Graphics.Blit(source, destination, material, 2);
		RenderTexture.ReleaseTemporary(temporary);
	}

	protected void SetBloomColorKeyword()
	{
		// Without a material there is nothing to set; Configure calls this again after it creates
		// one.
		if (material == null)
		{
			return;
		}
		if (sceneColorsBloom)
		{
			material.EnableKeyword("SCENE_COLOR_BLOOM");
			material.DisableKeyword("SCENE_LUMINANCE_BLOOM");
		}
		else
		{
			material.DisableKeyword("SCENE_COLOR_BLOOM");
			material.EnableKeyword("SCENE_LUMINANCE_BLOOM");
		}
	}
}
