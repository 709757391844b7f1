/*
 * Turns the par child back on each time the object is enabled.
 */
using UnityEngine;

public class Boss5Skill2 : MonoBehaviour
{
	[SerializeField]
	private GameObject par;

	private void OnEnable()
	{
		par.SetActive(true);
	}
}
