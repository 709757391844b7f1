/*
 * Cycles a row of bricks so that count consecutive bricks are visible. Every time seconds the next
 * brick appears and the oldest visible one disappears, wrapping around the list. Build parses both
 * values, adds a brick prefab under every slot, hides the slots from count on and starts the
 * endless coroutine.
 */
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class DisappearedBrickQueue : SceneObjectScriptableBase
{
    [SerializeField]
    private int count;

    [SerializeField]
    private float time;

    [SerializeField]
    private int index;

    [SerializeField]
    private List<GameObject> bricks;


    public override void Build(params string[] properties)
    {
        count = int.Parse(properties[0]);
        time = float.Parse(properties[1], CultureInfo.InvariantCulture);
        // index starts at the first hidden slot, which is the next to appear.
        index = count;
        for (int i = 0; i < bricks.Count; i++)
        {
            NGUITools.AddChild(bricks[i], Resources.Load<GameObject>("New/SceneObject/DisappearedBrick"));
            if (i >= count)
            {
                bricks[i].SetActive(false);
            }
        }
        StartCoroutine(BrickLoopQueue());
    }

    IEnumerator BrickLoopQueue()
    {
        while (true)
        {
            // The wait comes before each step, so the first change happens time seconds after
            // Build.
            yield return new WaitForSeconds(time);
            // Wrapping to zero keeps index inside the list.
            if (index == bricks.Count)
            {
                index = 0;
            }
            bricks[index].SetActive(true);
            if (index < count)
            {
                // The brick count places back from the one just shown is hidden, so count bricks stay
                // visible; index - count wraps back from the end of the list.
                bricks[bricks.Count - (count - index)].SetActive(false);
            }
            else
            {
                // With 6 bricks and count 3, index 4 shows brick 4 and hides brick 1; after the
                // wrap, index 1 takes the other branch and hides brick 6 - 2 = 4.
                bricks[index - count].SetActive(false);
            }
            index++;
        }
    }
}
