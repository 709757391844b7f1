/*
 * Platform that ping-pongs along a multi-node path laid out on the iTweenPath. Build registers the
 * path under a lowercased, counter-based name, shifts every node by the parent's x and y, and
 * gives the nodes to iTween with properties[0] as the trip time. Update applies the same one-way
 * collider rule as the other lifts.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public class Lift_L : SceneObjectScriptableBase
{
    [SerializeField]
    private iTweenPath tweenPath;
    [SerializeField]
    private GameObject platform;
    [SerializeField]
    private BoxCollider curCollider;

    public override void Build(params string[] properties)
    {
        LevelManager.Instance.sceneManager.LiftCount++;
        tweenPath.pathName = "LiftPath" + LevelManager.Instance.sceneManager.LiftCount;
        iTweenPath.paths.Add(tweenPath.pathName.ToLower(), tweenPath);

        Hashtable ht = new Hashtable();
        ht.Add("easeType", iTween.EaseType.easeInOutQuad);
        ht.Add("time", float.Parse(properties[0], CultureInfo.InvariantCulture));
        ht.Add("loopType", "pingPong");

        for (int i = 0; i < tweenPath.nodes.Count; i++)
        {
            // Nodes are offsets from the parent: (2, 1) under a parent at (10, 0) becomes (12, 1,
            // 0), and z is flattened to 0.
            tweenPath.nodes[i] = new Vector3(tweenPath.nodes[i].x + this.transform.parent.position.x, tweenPath.nodes[i].y + this.transform.parent.position.y, 0);
        }
        ht.Add("path", tweenPath.nodes.ToArray());
        iTween.MoveTo(platform, ht);
    }
    void Update()
    {
        if (PlayerController.curPlayer != null)
        {
            if (platform.transform.position.y >= PlayerController.curPlayer.transform.position.y)
            {
                curCollider.enabled = false;
            }
            // The collider stays off only while the player is more than 0.35 below the platform.
            if (PlayerController.curPlayer.transform.position.y >= platform.transform.position.y - 0.35f)
            {
                curCollider.enabled = true;
            }
        }
    }
}
