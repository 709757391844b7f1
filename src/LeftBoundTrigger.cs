/*
 * Trigger that moves the scene's left bound when the player enters. A Create trigger spawns a
 * bound prefab under the sibling LeftBoundPos, makes it the scene manager's left bound and stops
 * the left air wall from following. A Destroy trigger removes it, resets both bounds to the air
 * walls and resumes following. Each trigger fires once, because it disables its collider after the
 * first player contact.
 */
using UnityEngine;

public class LeftBoundTrigger : SceneObjectScriptableBase
{
    enum LeftBoundTriggerType
    {
        Nothing,
        Create,
        Destroy
    }
    [SerializeField]
    private LeftBoundTriggerType leftBoundTriggerType;
    [SerializeField]
    private BoxCollider trigger;

    // Shared, so the Destroy trigger removes the bound that the Create trigger made.
    private static GameObject leftBound;
    private Transform leftBoundPos;
    public override void Build(params string[] properties)
    {
        // Any first property other than exactly "Create" makes a Destroy trigger; an empty array
        // throws.
        leftBoundTriggerType = properties[0].Equals("Create") ? LeftBoundTriggerType.Create : LeftBoundTriggerType.Destroy;
    }

    void OnTriggerEnter(Collider collider)
    {
        if (collider.tag.Equals("Player"))
        {
            // A Nothing trigger runs neither action but still disables itself below.
            switch (leftBoundTriggerType)
            {
                case LeftBoundTriggerType.Create:
                    CreateLeftBound();
                    break;
                case LeftBoundTriggerType.Destroy:
                    DestroyLeftBound();
                    break;
            }
            trigger.enabled = false;
        }
    }

    private void CreateLeftBound()
    {
        leftBoundPos = this.transform.parent.Find("LeftBoundPos");

        leftBound = NGUITools.AddChild(leftBoundPos.gameObject, Resources.Load<GameObject>("New/SceneObject/LeftBound"));

        LevelManager.Instance.sceneManager.leftBound = leftBound.transform;
        LevelManager.Instance.sceneManager.leftAirWall.DisableFollowing();
    }
    private void DestroyLeftBound()
    {
        Destroy(leftBound);
        LevelManager.Instance.sceneManager.leftBound = LevelManager.Instance.sceneManager.leftAirWall.transform;
        LevelManager.Instance.sceneManager.rightBound = LevelManager.Instance.sceneManager.rightAirWall.transform;
        LevelManager.Instance.sceneManager.leftAirWall.EnableFollowing();
    }
}
