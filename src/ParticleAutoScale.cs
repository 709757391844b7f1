/*
 * Makes the listed objects follow this object's scale, or its parent's when needParentScale is
 * set, by multiplying each one's scale recorded in Start component by component every frame.
 */
using UnityEngine;

public class ParticleAutoScale : MonoBehaviour
{
	private void Start()
	{
		this.parScale = new Vector3[this.par.Length];
		for (int i = 0; i < this.par.Length; i++)
		{
			this.parScale[i] = this.par[i].transform.localScale;
		}
	}

	private void Update()
	{
		if (this.par.Length != 0)
		{
			for (int i = 0; i < this.par.Length; i++)
			{
				if (this.needParentScale)
				{
					// For example, parent scale (2, 2, 1) and recorded scale (0.5, 1, 1) give (1,
					// 2, 1).
					this.par[i].transform.localScale = new Vector3(base.transform.parent.localScale.x * this.parScale[i].x, base.transform.parent.localScale.y * this.parScale[i].y, base.transform.parent.localScale.z * this.parScale[i].z);
				}
				else
				{
					this.par[i].transform.localScale = new Vector3(base.transform.localScale.x * this.parScale[i].x, base.transform.localScale.y * this.parScale[i].y, base.transform.localScale.z * this.parScale[i].z);
				}
			}
		}
	}

	public GameObject[] par;

	private Vector3[] parScale;

	public bool needParentScale;
}
