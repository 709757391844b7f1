/*
 * Vertical lift. properties[0] sets the rail length through Line's z scale, and properties[1] sets
 * the one-way trip time. Build registers the path under a counter-based name, starts the platform
 * at the rail's bottom and ping-pongs it to the top. Both ends are centred on the parent's y and
 * shifted in x by each node's own x. Update toggles the collider so the platform can be passed
 * from below.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public class Lift_Vertical : SceneObjectScriptableBase
{
    [SerializeField]
    private iTweenPath tweenPath;
    [SerializeField]
    private GameObject platform;
    [SerializeField]
    private Transform Line;
    [SerializeField]
    private BoxCollider curCollider;


    public override void Build(params string[] properties)
    {
        LevelManager.Instance.sceneManager.LiftCount++;
        tweenPath.pathName = "LiftPath" + LevelManager.Instance.sceneManager.LiftCount;
        iTweenPath.paths.Add(tweenPath.pathName.ToLower(), tweenPath);
        Line.localScale = new Vector3(0.2f, 0.1f, float.Parse(properties[0], CultureInfo.InvariantCulture));
        // Rail length in world units, used as the vertical travel span.
        float size = Line.GetComponent<MeshFilter>().mesh.bounds.size.z * Line.transform.lossyScale.z;
        // The start matches node 0 and is computed before node 0 is overwritten below, so its x is
        // still the raw offset.
        platform.transform.position = new Vector3(tweenPath.nodes[0].x + this.transform.parent.position.x, this.transform.parent.position.y - size / 2f, 0);

        Hashtable ht = new Hashtable();
        ht.Add("easeType", iTween.EaseType.easeInOutQuad);
        ht.Add("time", float.Parse(properties[1], CultureInfo.InvariantCulture));
        ht.Add("loopType", "pingPong");

        // With parent y 4 and size 6, the lift travels between y 1 and y 7.
        tweenPath.nodes[0] = new Vector3(tweenPath.nodes[0].x + this.transform.parent.position.x, this.transform.parent.position.y - size / 2f, 0);
        tweenPath.nodes[1] = new Vector3(tweenPath.nodes[1].x + this.transform.parent.position.x, this.transform.parent.position.y + size / 2f, 0);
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
            if (PlayerController.curPlayer.transform.position.y >= platform.transform.position.y - 0.35f)
            {
                // The collider ends up off only while the player is more than 0.35 below the
                // platform.
                curCollider.enabled = true;
            }
        }
    }
}
