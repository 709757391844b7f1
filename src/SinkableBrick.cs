/*
 * Platform brick that drops some time after the player lands on it and then comes back. Build
 * reads the sink delay from the first marker argument and records the starting position and
 * colour. A player collision moves the brick from Normal to Touching. In Touching, Update turns
 * the bricks red at half the delay and at the full delay switches to Sinking with gravity on.
 * Leaving while still Touching, or restoreTotalTime passing in Sinking, calls Restore, which
 * resets everything.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class SinkableBrick : SceneObjectScriptableBase
{
    private enum BrickState
    {
        Nothing,
        Normal,
        Touching,
        Sinking,
    };

    /// <summary>
    /// 当前砖块状态
    /// </summary>
    [SerializeField] BrickState curBrickState;

    /// <summary>
    /// 当前的砖块群
    /// </summary>
    [SerializeField] List<MeshRenderer> bricks;

    /// <summary>
    /// 开始触碰的时间
    /// </summary>
    [SerializeField] float touchStartTime;

    /// <summary>
    /// 触碰到变色的时间
    /// </summary>
    [SerializeField] float touchToChangeColorTime;

    /// <summary>
    /// 触碰到下沉的时间
    /// </summary>
    [SerializeField] float touchToSinkTime;

    /// <summary>
    /// 开始恢复的时间
    /// </summary>
    [SerializeField] float restoreStartTime;

    /// <summary>
    /// 恢复总时间
    /// </summary>
    [SerializeField] float restoreTotalTime;

    /// <summary>
    /// 刚体
    /// </summary>
    [SerializeField] Rigidbody curRigidbody;

    /// <summary>
    /// 碰撞
    /// </summary>
    [SerializeField] BoxCollider curCollider;

    /// <summary>
    /// 原始位置
    /// </summary>
    Vector3 originalPos;

    /// <summary>
    /// 原始颜色
    /// </summary>
    Color originalColor;

    /// <summary>
    /// 颜色是否发生改变
    /// </summary>
    bool isColorChanged;

    /// <summary>
    /// 是否下沉掉落
    /// </summary>
    bool isSinked;

    public override void Build(params string[] properties)
    {
        curBrickState = BrickState.Normal;
        // For example, SinkableBrick-2 sinks after 2 seconds and turns red after 1.
        // InvariantCulture makes "0.5" parse the same in every locale.
        touchToSinkTime = float.Parse(properties[0], CultureInfo.InvariantCulture);
        touchToChangeColorTime = touchToSinkTime / 2.0f;

        originalPos = transform.position;
        // Needs at least one brick; the first brick's colour is used to restore all of them.
        originalColor = bricks[0].material.color;
    }

    /// <summary>
    /// 碰撞进入
    /// </summary>
    /// <param name="collider"></param>
    void OnCollisionEnter(Collision collider)
    {
        if (collider.gameObject.tag.Equals("Player"))
        {
            // touchStartTime is zero only after Build or Restore, so a touch cannot restart a
            // timer already running.
            if (curBrickState == BrickState.Normal && touchStartTime == 0)
            {
                curBrickState = BrickState.Touching;
                touchStartTime = Time.time;
            }
        }
    }

    /// <summary>
    /// 碰撞离开
    /// </summary>
    /// <param name="collider"></param>
    void OnCollisionExit(Collision collider)
    {
        if (collider.gameObject.tag.Equals("Player"))
        {
            switch (curBrickState)
            {
                // Only Touching restores on exit. A sinking brick keeps falling until its timer
                // runs out even if the player leaves.
                case BrickState.Touching:
                    {
                        Restore();
                        break;
                    }
            }
        }
    }

    void Update()
    {
        switch (curBrickState)
        {
            // 如果是触碰状态
            case BrickState.Touching:
                {
                    // 是否达到更换色值的时间
                    if (Time.time - touchStartTime >= touchToChangeColorTime && !isColorChanged)
                    {
                        ChangeBrickColor();
                    }

                    // 到达下沉状态
                    if (Time.time - touchStartTime >= touchToSinkTime && !isSinked)
                    {
                        BrickSinking();
                    }
                    break;
                }
            case BrickState.Sinking:
                {
                    // 如果下沉的时间达到总时间
                    if (Time.time - restoreStartTime >= restoreTotalTime)
                    {
                        Restore();
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// 砖块色值改变
    /// </summary>
    private void ChangeBrickColor()
    {
        isColorChanged = true;

        foreach (MeshRenderer brick in bricks)
        {
            brick.material.color = Color.red;
        }
    }
    
    /// <summary>
    /// 砖块下沉
    /// </summary>
    private void BrickSinking()
    {
        curBrickState = BrickState.Sinking;
        isSinked = true;

        // Turning off kinematic hands the brick to physics so it falls.
        curRigidbody.useGravity = true;
        curRigidbody.isKinematic = false;

        restoreStartTime = Time.time;
    }

    /// <summary>
    /// 砖块恢复
    /// </summary>
    private void Restore()
    {
        curBrickState = BrickState.Normal;

        curRigidbody.useGravity = false;
        // Going back to kinematic stops physics from moving the brick, so the reset position below
        // holds.
        curRigidbody.isKinematic = true;

        // Rotation is cleared because the brick may have tipped while falling.
        transform.eulerAngles = Vector3.zero;
        transform.position = originalPos;

        foreach (MeshRenderer brick in bricks)
        {
            brick.material.color = originalColor;
        }

        // Zeroing touchStartTime re-arms the guard in OnCollisionEnter.
        touchStartTime = 0;
        restoreStartTime = 0;
        isColorChanged = false;
        isSinked = false;
    }
}
