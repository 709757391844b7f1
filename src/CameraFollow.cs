/*
 * Moves the camera in each physics step to follow the current player or a fixed scene point, and
 * shakes the screen by offsetting the child shakeRoot. In ForceMoving mode FixedUpdate only
 * smooths the height toward the player. In other modes it chooses a target: the start point before
 * the game begins, the player after that. A chain of flags then decides the motion: the boss
 * camera position, a freeze in boss time, smooth follow, victory, boss, guide, and finally the
 * default follow. The static Instance is set in Start.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    [SerializeField]
    private GameObject m_Target;
    /// <summary>
    /// Shared velocity for every Vector3.SmoothDamp branch, so switching between those branches
    /// carries the current speed over.
    /// </summary>
    private Vector3 m_CurrentVector;
    /// <summary>
    /// Velocities for the separate x and y smoothing in the default and ForceMoving paths.
    /// </summary>
    private float m_CurrentX;
    private float m_CurrentY;

    /// <summary>
    /// When the target comes within this many units of the left bound's x, horizontal following
    /// stops; the same holds for the right distance and the right bound.
    /// </summary>
    [SerializeField]
    private float leftDisableFollowDistance = 10;

    [SerializeField]
    private float rightDisableFollowDistance = 10;

    public bool needSmoothFollow = false;
    public bool needSmoothFollowByVictory = false;
    public bool needSmoothFollowByBoss = false;
    public bool needSmoothFollowToBossCameraPos = false;

    public bool needSmoothFollowByGuide = false;

    public bool isBossTime = false;

    /// <summary>
    /// The default branch smooths y toward this height. The value 9999 makes the goal the target's
    /// y instead, and the value 100000000 sets y straight to the target's y with no smoothing.
    /// </summary>
    public float curCameraHeight;

    /// <summary>
    /// Smoothed x and y carried between steps. tempY is the current vertical goal, and the
    /// no-player branch keeps smoothing toward it.
    /// </summary>
    private float x;
    private float y;
    private float tempY;
    private float z;
    public Transform coinPos;

    private static CameraFollow _instance = null;
    /// <summary>
    /// Stays null until Start has run on a CameraFollow.
    /// </summary>
    public static CameraFollow Instance
    {
        get
        {
            return _instance;
        }
    }

    [SerializeField]
    private Transform shakeRoot;
    private bool isShake;
    private float shakeFactor;
    private Vector3 tempShakeFactor;
    private float shakeTime;
    private float tempShakeTime;

    public ScreenFade screenFade;

    private void Start()
    {
        _instance = this;
        curCameraHeight = 0;
        isShake = false;

        // In level 1 the camera starts at height -3.5 and keeps its x and z.
        if (LevelManager.Instance.MCurrentLevel == 1)
        {
            transform.position = new Vector3(transform.position.x, -3.5f, transform.position.z);
        }
    }

    private void FixedUpdate()
    {
        // With no current player, the else branch at the bottom pins the camera to the start
        // point's x.
        if (PlayerController.curPlayer != null)
        {
            //震屏
            if (isShake == true)
            {
                // tempShakeTime counts down by Time.deltaTime, which gives the fixed step inside
                // FixedUpdate. Each step places shakeRoot at a random offset within shakeFactor
                // units, and when time runs out the offset is reset and the flag cleared.
                if (tempShakeTime > 0)
                {
                    tempShakeFactor = Vector3.zero;
                    tempShakeTime -= Time.deltaTime;

                    if (tempShakeTime <= 0)
                    {
                        shakeRoot.localPosition = Vector3.zero;
                        isShake = false;
                    }
                    else
                    {
                        tempShakeFactor = Random.insideUnitSphere * shakeFactor;
                        // Only x and y jitter; z is zeroed so the shake never moves the camera's
                        // depth.
                        tempShakeFactor.z = 0;
                        shakeRoot.localPosition = tempShakeFactor;
                    }
                }
            }
            else
            {
                shakeRoot.localPosition = Vector3.zero;
            }
            //震屏

            if (LevelManager.Instance.GameType == Game_Type_Enum.ForceMoving)
            {
                // ForceMoving leaves x and z alone and reaches the player's y with a 0.2 s
                // smoothing time. The game-over check below does not apply in this mode.
                y = Mathf.SmoothDamp(y, PlayerController.curPlayer.transform.position.y, ref m_CurrentY, 0.2f);
                transform.position = new Vector3(transform.position.x, y, transform.position.z);
            }
            else
            {
                // After game over in the other modes the camera stops, although the shake above
                // still runs.
                if (LevelManager.gameIsOver)
                    return;

                if (!LevelManager.gameIsBegin)
                {
                    m_Target = LevelManager.Instance.sceneManager.startPoint.gameObject;
                }
                else
                {
                    m_Target = PlayerController.curPlayer.gameObject;
                }

                // This flag takes priority over isBossTime and every follow flag: all three axes
                // ease to the boss camera point in 0.5 s.
                if (needSmoothFollowToBossCameraPos)
                {
                    Vector3 tempTartgetPos = LevelManager.Instance.sceneManager.bossCameraPos.position;
                    transform.position = Vector3.SmoothDamp(transform.position, tempTartgetPos, ref m_CurrentVector, 0.5f);

                    return;
                }
                // During boss time the camera holds its place unless the flag above is set.
                if (isBossTime)
                {
                    return;
                }

                if (needSmoothFollow)
                {
                    Vector3 tempTartgetPos = Vector3.zero;
                    // Near the left bound the goal x is held at leftBound.x +
                    // leftDisableFollowDistance; for example, bound 0, distance 10 and target at 4
                    // give a goal x of 10. The goal y is always 0.
                    if (Mathf.Abs(LevelManager.Instance.sceneManager.leftBound.position.x - m_Target.transform.position.x) <= leftDisableFollowDistance)
                    {
                        tempTartgetPos = new Vector3(LevelManager.Instance.sceneManager.leftBound.position.x + leftDisableFollowDistance, 0, transform.position.z);
                    }
                    else
                    {
                        tempTartgetPos = new Vector3(m_Target.transform.position.x, 0, transform.position.z);
                    }
                    transform.position = Vector3.SmoothDamp(transform.position, tempTartgetPos, ref m_CurrentVector, 0.2f);
                }
                else if (needSmoothFollowByVictory)
                {
                    // The victory, boss and guide cases each ease in 0.5 s to one unit below their
                    // point, including that point's z.
                    Vector3 tempTartgetPos = LevelManager.Instance.sceneManager.escape.transform.position + Vector3.up * -1;
                    transform.position = Vector3.SmoothDamp(transform.position, tempTartgetPos, ref m_CurrentVector, 0.5f);
                }
                else if (needSmoothFollowByBoss)
                {
                    Vector3 tempTartgetPos = LevelManager.Instance.boss.transform.position + Vector3.up * -1;
                    transform.position = Vector3.SmoothDamp(transform.position, tempTartgetPos, ref m_CurrentVector, 0.5f);
                }
                else if (needSmoothFollowByGuide)
                {
                    Vector3 tempTartgetPos = LevelManager.Instance.guideObjectPos.position + Vector3.up * -1;
                    transform.position = Vector3.SmoothDamp(transform.position, tempTartgetPos, ref m_CurrentVector, 0.5f);
                }
                else
                {
                    // Vertical modes keep x wherever it is now and follow only in y.
                    if (LevelManager.Instance.GameType == Game_Type_Enum.Vertical || LevelManager.Instance.GameType == Game_Type_Enum.VerticalBoss)
                    {
                        x = transform.position.x;
                    }

                    else if (
                        Mathf.Abs(LevelManager.Instance.sceneManager.leftBound.position.x - m_Target.transform.position.x) <= leftDisableFollowDistance
                        || Mathf.Abs(LevelManager.Instance.sceneManager.rightBound.position.x - m_Target.transform.position.x) <= rightDisableFollowDistance)
                    {
                        // x is copied from the current position, so smoothing resumes from here
                        // once the target leaves the bound zone.
                        x = transform.position.x;
                    }

                    else
                    {
                        x = Mathf.SmoothDamp(x, m_Target.transform.position.x, ref m_CurrentX, 0.2f);
                    }

                    if (curCameraHeight == 9999)
                    {
                        tempY = m_Target.transform.position.y;
                    }
                    else
                    {
                        tempY = curCameraHeight;
                    }

                    if (curCameraHeight == 100000000)
                    {
                        y = m_Target.transform.position.y;
                    }
                    else
                    {
                        y = Mathf.SmoothDamp(y, tempY, ref m_CurrentY, 0.2f);
                    }

                    z = transform.position.z;

                    // Before the game begins the target is the start point, so x snaps to it and
                    // the smoothed x is not used.
                    if (m_Target != LevelManager.Instance.sceneManager.startPoint.gameObject)
                    {
                        transform.position = new Vector3(x, y, z);
                    }
                    else
                    {
                        transform.position = new Vector3(m_Target.transform.position.x, y, z);
                    }
                }
            }
        }
        else
        {
            // x is still smoothed here, but the position uses the start point's x directly; y
            // keeps easing toward the last tempY.
            m_Target = LevelManager.Instance.sceneManager.startPoint.gameObject;
            x = Mathf.SmoothDamp(x, m_Target.transform.position.x, ref m_CurrentX, 0.2f);
            y = Mathf.SmoothDamp(y, tempY, ref m_CurrentY, 0.2f);
            z = transform.position.z;

            transform.position = new Vector3(m_Target.transform.position.x, y, z);
        }
    }

    /// <summary>
    /// In ForceMoving and vertical modes the stored y is also reset, so the next SmoothDamp starts
    /// from the new height instead of the old stored y.
    /// </summary>
    public void SetCameraPos(Vector3 position)
    {
        if (LevelManager.Instance.GameType == Game_Type_Enum.ForceMoving ||
            LevelManager.Instance.GameType == Game_Type_Enum.Vertical || LevelManager.Instance.GameType == Game_Type_Enum.VerticalBoss)
        {
            y = position.y;
        }

        transform.position = position;
    }

    /// <summary>
    /// Copies the current x into the smoothed x, so the default follow continues from the camera's
    /// present spot.
    /// </summary>
    public void SetCameraPos()
    {
        x = transform.position.x;
    }

    /// <summary>
    /// Calling this again while a shake is running restarts the countdown with the new time and
    /// strength.
    /// </summary>
    public void StartShake(float time, float _shakeFactor)
    {
        isShake = true;
        shakeTime = time;
        tempShakeTime = shakeTime;
        shakeFactor = _shakeFactor;
    }

    /// <summary>
    /// Only clears the flag. With a player present, the next FixedUpdate returns shakeRoot to zero
    /// through the else branch.
    /// </summary>
    public void StopShake()
    {
        isShake = false;
    }
}
