/*
 * Horizontal moving platform built from level data. properties[0] sets the rail length through
 * Line's z scale, and properties[1] sets the seconds for one trip. Build registers the path under
 * a name from the scene manager's lift counter, places the platform at the rail's left end, and
 * has iTween ping-pong it between both ends, centred on the parent. Update makes the platform
 * one-way.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public class Lift_Horizontal : SceneObjectScriptableBase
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
        // The name is lowercased for the key, and the incrementing counter keeps each lift's key
        // distinct.
        iTweenPath.paths.Add(tweenPath.pathName.ToLower(), tweenPath);
        Line.localScale = new Vector3(0.2f, 0.1f, float.Parse(properties[0], CultureInfo.InvariantCulture));
        // Rail length in world units is mesh depth times world z scale: a 1-unit mesh at scale 6
        // gives 6.
        float size = Line.GetComponent<MeshFilter>().mesh.bounds.size.z * Line.transform.lossyScale.z;
        platform.transform.position = new Vector3(-size / 2f + this.transform.parent.position.x, this.transform.parent.position.y, 0);

        Hashtable ht = new Hashtable();
        ht.Add("easeType", iTween.EaseType.easeInOutQuad);
        ht.Add("time", float.Parse(properties[1], CultureInfo.InvariantCulture));
        ht.Add("loopType", "pingPong");
        // The first two nodes are overwritten with the rail's world ends: with parent x 10 and
        // size 6 they become x 7 and x 13.
        tweenPath.nodes[0] = new Vector3(-size / 2f + this.transform.parent.position.x, this.transform.parent.position.y, 0);
        tweenPath.nodes[1] = new Vector3(size / 2f + this.transform.parent.position.x, this.transform.parent.position.y, 0);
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
            // This test runs last, so it wins when both hold. The collider is off only while the
            // player is more than 0.35 below the platform: with the platform at 5 and the player
            // at 4.8, it stays on.
            if (PlayerController.curPlayer.transform.position.y >= platform.transform.position.y - 0.35f)
            {
                curCollider.enabled = true;
            }
        }
    }
}
