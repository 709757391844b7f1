/*
 * Stacks up to m_MaxCount numbers for a single target and destroys itself once m_LifeTime has
 * counted down to zero. Callers check CheckCanAdd before calling build. Each build spawns the
 * prefab as a child and lifts it by height times the count already held, so with the defaults the
 * third number sits 200 units up.
 */
using System.Collections.Generic;
using UnityEngine;

public class FontShowContainer : MonoBehaviour
{
	public GameObject m_PrefabText;
	public GameObject m_Target;
	public float height = 100f;
	public int m_MaxCount = 3;
	public List<FontShow> fontObjs = new List<FontShow>();
	public float m_LifeTime = 0.5f;

	public FontShowContainer()
	{
	}

	private void Update()
	{
		// build never resets the lifetime, so the container lasts m_LifeTime seconds however many
		// numbers arrive.
		if ((this.m_LifeTime -= Time.deltaTime) <= 0f)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	public bool CheckCanAdd(GameObject target)
	{
		if (this.m_Target != target)
		{
			return false;
		}
		if (this.m_LifeTime <= 0f)
		{
			return false;
		}
		if (this.fontObjs.Count >= this.m_MaxCount)
		{
			return false;
		}
		return true;
	}

	public void build(int number, GameObject target, FONT_COLOR_ENUM color)
	{
		this.m_Target = target;
		GameObject textObj = NGUITools.AddChild(base.transform.gameObject, this.m_PrefabText);
		FontShow fontShow = textObj.GetComponent<FontShow>();
		fontShow.Show(number, color);
		textObj.transform.localPosition += new Vector3(0f, this.height * this.fontObjs.Count, 0f);
		this.fontObjs.Add(fontShow);
	}
}
