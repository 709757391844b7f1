using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the numbers over what is hit. It sits in the level's UI; each number goes into a
/// FontShowContainer made from m_PrefabContainer under this object at the target's position, and
/// a target's numbers stack in its container until CheckCanAdd refuses, then a new one is made.
/// Hits the player deals count as a combo while each follows the last within m_ComboTime seconds;
/// ComboMax is the longest run of the level.
/// </summary>
public class FontCreate : MonoBehaviour
{
	public GameObject m_PrefabContainer;
	public GameObject m_PrefabMiss;
	public float m_ComboTime = 1f;
	private List<FontShowContainer> containers = new List<FontShowContainer>();
	private int combo;
	private int comboMax;
	private float lastHitTime;

	private static FontCreate _instance = null;
	public static FontCreate Instance
	{
		get
		{
			return _instance;
		}
	}

	public int ComboMax
	{
		get
		{
			return this.comboMax;
		}
	}

	private void Awake()
	{
		_instance = this;
	}

	public void ShowNumber(int number, FONT_TYPE_ENUM type, GameObject target)
	{
		FONT_COLOR_ENUM color = FONT_COLOR_ENUM.font_color_gray;
		if (type == FONT_TYPE_ENUM.font_type_playerSkillDamageNumber)
		{
			color = FONT_COLOR_ENUM.font_color_purple;
		}
		else if (type == FONT_TYPE_ENUM.font_type_playerCriticalDamageNumber)
		{
			color = FONT_COLOR_ENUM.font_color_darkred;
		}
		else if (type == FONT_TYPE_ENUM.font_type_playerTakeDamageNumber)
		{
			color = FONT_COLOR_ENUM.font_color_red;
		}
		FontShowContainer container = this.GetContainer(target);
		container.build(number, target, color);
		FontShow fontShow = container.fontObjs[container.fontObjs.Count - 1];
		if (type == FONT_TYPE_ENUM.font_type_playerCriticalDamageNumber)
		{
			fontShow.BuildCritical();
		}
		else
		{
			fontShow.BuildNormal();
		}
		// Only the damage the player deals counts towards the combo.
		if (type != FONT_TYPE_ENUM.font_type_playerTakeDamageNumber)
		{
			this.CountHit();
		}
	}

	public void ShowMiss(GameObject target)
	{
		GameObject miss = NGUITools.AddChild(base.gameObject, this.m_PrefabMiss);
		miss.transform.position = target.transform.position;
		miss.GetComponent<FontShow>().BuildMiss();
	}

	private FontShowContainer GetContainer(GameObject target)
	{
		// Containers destroy themselves when their life time runs out.
		this.containers.RemoveAll((FontShowContainer item) => !item);
		for (int i = 0; i < this.containers.Count; i++)
		{
			if (this.containers[i].CheckCanAdd(target))
			{
				return this.containers[i];
			}
		}
		GameObject containerObj = NGUITools.AddChild(base.gameObject, this.m_PrefabContainer);
		containerObj.transform.position = target.transform.position;
		FontShowContainer container = containerObj.GetComponent<FontShowContainer>();
		this.containers.Add(container);
		return container;
	}

	/// <summary>
	/// From the second hit of a run on, the run's count is shown with the combo sign.
	/// </summary>
	private void CountHit()
	{
		if (this.combo > 0 && Time.time - this.lastHitTime <= this.m_ComboTime)
		{
			this.combo++;
		}
		else
		{
			this.combo = 1;
		}
		this.lastHitTime = Time.time;
		if (this.combo > this.comboMax)
		{
			this.comboMax = this.combo;
		}
		if (this.combo > 1)
		{
			GameObject prefabText = this.m_PrefabContainer.GetComponent<FontShowContainer>().m_PrefabText;
			FontShow comboText = NGUITools.AddChild(base.gameObject, prefabText).GetComponent<FontShow>();
			comboText.Show(this.combo, FONT_COLOR_ENUM.font_color_Y);
			comboText.BuildCombo();
		}
	}
}
