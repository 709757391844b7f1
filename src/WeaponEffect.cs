/*
 * Sets a weapon's emissive brightness and particle effects from its level, using the weapon's mesh
 * as the emission shape. Both Build overloads do the same work, one for a mesh-filter weapon and
 * one for a skinned mesh. Effects stack: glow from level 4, stars from level 7, and lightning at
 * exactly level 10. Each effect is turned off first, so a rebuild at a lower level removes it.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponEffect : MonoBehaviour
{
	public void Build(GameObject weapon, int weaponLevel)
	{
		this.glow.gameObject.SetActive(false);
		this.star.gameObject.SetActive(false);
		this.lightning.gameObject.SetActive(false);
		Mesh mesh = weapon.GetComponent<MeshFilter>().mesh;
		// Negative levels leave the emission colour unchanged and all effects off.
		if (weaponLevel >= 0)
		{
			MeshRenderer meshRenderer = weapon.GetComponent<MeshRenderer>();
			float hue = 0f;
			float saturation = 0f;
			float brightness = 0f;
			Color.RGBToHSV(meshRenderer.material.GetColor("_EmissionColor"), out hue, out saturation, out brightness);
			// Keeps hue and saturation and replaces brightness; levels above 3 use the last entry,
			// so level 5 gets 0.5882353.
			meshRenderer.material.SetColor("_EmissionColor", Color.HSVToRGB(hue, saturation, this.colorValueList[(weaponLevel < 3) ? weaponLevel : 3]));
		}
		if (weaponLevel >= 4)
		{
			this.glow.gameObject.SetActive(true);
			this.glowEmissionModule = this.glow.emission;
			// The index is level minus 4, capped at 2: level 4 gives 10 particles per second,
			// level 5 gives 20, and level 6 or more gives 40.
			this.glowEmissionModule.rateOverTime = this.glowValueList[(weaponLevel - 4 < 2) ? (weaponLevel - 4) : 2];
			this.glowRenderer.mesh = mesh;
		}
		if (weaponLevel >= 7)
		{
			this.star.gameObject.SetActive(true);
			// Module structs are handles onto the particle system, so setting a field on the copy
			// changes the system itself.
			this.starMainModule = this.star.main;
			// Level 7 gives start size 0.05, level 8 gives 0.1, and levels 9 and 10 give 0.15.
			this.starMainModule.startSize = this.starValueList[(weaponLevel - 7 < 2) ? (weaponLevel - 7) : 2];
			this.starShapeModule = this.star.shape;
			this.starShapeModule.mesh = mesh;
		}
		if (weaponLevel == 10)
		{
			this.lightning.gameObject.SetActive(true);
			this.lightningShapeModule = this.lightning.shape;
			this.lightningShapeModule.mesh = mesh;
		}
	}

	public void Build(SkinnedMeshRenderer weapon, int weaponLevel)
	{
		this.glow.gameObject.SetActive(false);
		this.star.gameObject.SetActive(false);
		this.lightning.gameObject.SetActive(false);
		// The skinned renderer supplies its mesh directly rather than through a MeshFilter.
		Mesh sharedMesh = weapon.sharedMesh;
		if (weaponLevel >= 0)
		{
			float hue = 0f;
			float saturation = 0f;
			float brightness = 0f;
			Color.RGBToHSV(weapon.material.GetColor("_EmissionColor"), out hue, out saturation, out brightness);
			weapon.material.SetColor("_EmissionColor", Color.HSVToRGB(hue, saturation, this.colorValueList[(weaponLevel < 3) ? weaponLevel : 3]));
		}
		if (weaponLevel >= 4)
		{
			this.glow.gameObject.SetActive(true);
			this.glowEmissionModule = this.glow.emission;
			this.glowEmissionModule.rateOverTime = this.glowValueList[(weaponLevel - 4 < 2) ? (weaponLevel - 4) : 2];
			this.glowRenderer.mesh = sharedMesh;
		}
		if (weaponLevel >= 7)
		{
			this.star.gameObject.SetActive(true);
			this.starMainModule = this.star.main;
			this.starMainModule.startSize = this.starValueList[(weaponLevel - 7 < 2) ? (weaponLevel - 7) : 2];
			this.starShapeModule = this.star.shape;
			this.starShapeModule.mesh = sharedMesh;
		}
		if (weaponLevel == 10)
		{
			this.lightning.gameObject.SetActive(true);
			this.lightningShapeModule = this.lightning.shape;
			this.lightningShapeModule.mesh = sharedMesh;
		}
	}

	[SerializeField]
	private ParticleSystem glow;

	[SerializeField]
	private ParticleSystemRenderer glowRenderer;

	[SerializeField]
	private ParticleSystem star;

	[SerializeField]
	private ParticleSystem lightning;

	private List<float> colorValueList = new List<float>
	{
		0.19607843f,
		0.19607843f,
		0.39215687f,
		0.5882353f
	};

	private ParticleSystem.EmissionModule glowEmissionModule;

	private ParticleSystem.ShapeModule glowShapeModule;

	private List<float> glowValueList = new List<float>
	{
		10f,
		20f,
		40f
	};

	private ParticleSystem.MainModule starMainModule;

	private ParticleSystem.ShapeModule starShapeModule;

	private List<float> starValueList = new List<float>
	{
		0.05f,
		0.1f,
		0.15f
	};

	private ParticleSystem.ShapeModule lightningShapeModule;
}
