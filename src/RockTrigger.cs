/*
 * Drops rocks from the parent's RockPos child when the player first enters the trigger. Build
 * reads the direction name, the force, the style and the delay between rocks. Once fires a single
 * rock. Loop fires one every cdTime seconds for as long as the object stays active, and each
 * looped rock is destroyed after 15 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class RockTrigger : SceneObjectScriptableBase
{
    public enum Rock_Style
    {
        Nothing = 0,
        Once = 1,
        Loop = 2,
    }

    [SerializeField]
    private Rock_Style style;
    private float cdTime;
    [SerializeField]
    private BoxCollider trigger;
    private Transform rockPos;
    private Rock rock;
    private Rock.Direction direction;
    private float force;

    /// <summary>
    /// Properties: [0] direction name, and unknown names leave Nothing; [1] force; [2] "Once" or
    /// anything else for Loop; [3] seconds between looped rocks.
    /// </summary>
    public override void Build(params string[] properties)
    {
        direction = Rock.Direction.Nothing;
        switch (properties[0])
        {
            case "Up":
                direction = Rock.Direction.Up;
                break;
            case "Down":
                direction = Rock.Direction.Down;
                break;
            case "Left":
                direction = Rock.Direction.Left;
                break;
            case "Right":
                direction = Rock.Direction.Right;
                break;
            case "Forward":
                direction = Rock.Direction.Forward;
                break;
            case "Back":
                direction = Rock.Direction.Back;
                break;
        }

        force = float.Parse(properties[1], CultureInfo.InvariantCulture);

        style = properties[2].Equals("Once") ? Rock_Style.Once : Rock_Style.Loop;
        cdTime = float.Parse(properties[3], CultureInfo.InvariantCulture);

        // RockPos must be a child of this object's parent; each rock is spawned under it.
        rockPos = this.transform.parent.Find("RockPos");

    }

	void OnTriggerEnter(Collider collider)
	{
		if(collider.tag.Equals("Player"))
		{
			StartCoroutine(Trigger());
			// The trigger is turned off so later entries do not start a second coroutine.
			trigger.enabled = false;
		}
	}

	IEnumerator Trigger()
	{
        if (style == Rock_Style.Once)
        {
            // A Once rock gets no DestroyRock timer and stays in the scene.
            GameObject rockObject = NGUITools.AddChild(rockPos.gameObject, Resources.Load<GameObject>("New/SceneObject/Rock"));
            rock = rockObject.GetComponent<Rock>();
            rock.Build(direction, force);
            rock.Fire();
        }
        else
        {
            while (true)
            {

                GameObject rockObject = NGUITools.AddChild(rockPos.gameObject, Resources.Load<GameObject>("New/SceneObject/Rock"));
                rock = rockObject.GetComponent<Rock>();
                rock.Build(direction, force);
                rock.Fire();
                // With cdTime 3, about five looped rocks exist at a time before the 15 second
                // cleanup catches up.
                StartCoroutine(DestroyRock(rockObject));
                yield return new WaitForSeconds(cdTime);
            }
        }
    }

    IEnumerator DestroyRock(GameObject rock)
    {
        yield return new WaitForSeconds(15);
        GameObject.Destroy(rock);
    }
}
