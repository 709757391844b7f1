/*
 * Turns NGUI touches into joystick direction and strength and reports them through static events
 * shared by every instance. A press inside the active area sends the begin event with the unit
 * direction from the stick center and sets isDownSelf. While that flag is set, Update reads the
 * last touch position each frame, sends a move event with a 0–1 weight and moves the knob. Release
 * sends the end event and resets everything. In follow mode the background stays hidden until a
 * press inside followSize recenters it under the finger.
 */
using UnityEngine;

public class UIJoyStick : MonoBehaviour
{
    #region 外部回调事件

    public delegate void JoyStickTouchBegin(Vector2 v2);

    public delegate void JoyStickTouchMove(Vector2 v2, float weight);

    public delegate void JoyStickTouchEnd();

    public delegate void JoyStickTouchOutSize();

    #endregion

    #region 外部回调事件

    public static event JoyStickTouchBegin joyStickTouchBegin;
    public static event JoyStickTouchMove joyStickTouchMove;
    public static event JoyStickTouchEnd joyStickTouchEnd;

    #endregion

    #region 内部数据

    /// <summary>
    /// True while a press that began inside the active area is being tracked. Update does nothing
    /// while it is false.
    /// </summary>
    bool isDownSelf;

    public UISprite uiSpriteBG;

    public UISprite uiSpriteItem;

    private Transform root;

    private Vector2 centerPoint;

    private BoxCollider boxCollider;

    /// <summary>
    /// Maximum knob travel, and also the distance at which the move weight reaches 1.
    /// </summary>
    [SerializeField] private float radius = 100;

    [SerializeField] private JoyStickSize effectiveSize;

    [SerializeField] private JoyStickSize followSize;

    [SerializeField] private JOYSTICK_TYPE_ENUM type;

    #endregion


    #region 回调函数

    // Use this for initialization
    void Awake()
    {
        uiSpriteBG = transform.Find("JoyStick").GetComponent<UISprite>();
        uiSpriteItem = transform.Find("JoyStick/Item").GetComponent<UISprite>();
        boxCollider = GetComponent<BoxCollider>();

        // Must run before initSelfBoxCollider, because the simple-mode collider size is built from
        // the center.
        calcCenterPosition();

        initSelfBoxCollider();

        if (type == JOYSTICK_TYPE_ENUM.joystick_type_follow)
        {
            uiSpriteBG.gameObject.SetActive(false);
        }
    }

    void OnPress(bool isDown)
    {
        if (isDown)
        {
            Vector2 v = UICamera.lastEventPosition;

            if (type == JOYSTICK_TYPE_ENUM.joystick_type_simple)
            {
                firstDownSimpleStick(v);
            }
            else if (type == JOYSTICK_TYPE_ENUM.joystick_type_follow)
            {
                firstDownFollowJoyStick(v);
            }
        }
        else
        {
            //callback
            if (joyStickTouchEnd != null)
            {
                // Sent on every release, even when the press began outside the area and no begin
                // event was sent.
                joyStickTouchEnd();
            }
            clearAll();
            return;
        }
    }

    void OnClick()
    {
        Vector2 v = UICamera.lastEventPosition;
        if (type == JOYSTICK_TYPE_ENUM.joystick_type_simple)
        {
            firstDownSimpleStick(v);
        }
        else if (type == JOYSTICK_TYPE_ENUM.joystick_type_follow)
        {
            firstDownFollowJoyStick(v);
        }
        // A click with no drag would otherwise leave the stick held; this releases it after 0.3
        // seconds, with the end event a release sends.
        if(isDownSelf)
        StartCoroutine(overClick(0.3f));
    }

    #endregion

    private System.Collections.IEnumerator overClick(float time)
    {
        // Keeps tracking on during the wait so Update still moves the knob until the release.
        isDownSelf = true;
        yield return new WaitForSeconds(time);
        if (joyStickTouchEnd != null)
        {
            joyStickTouchEnd();
        }
        clearAll();
    }
    void Update()
    {
        if (isDownSelf)
        {
            Vector2 v = UICamera.lastEventPosition;
            // A touch that leaves the effective box stops updates but keeps isDownSelf set, so the
            // knob stays where it was last placed.
            if (checkEffectivePosition(v))
            {
                float dis = Vector2.Distance(centerPoint, v);
                // The weight is distance divided by radius, capped at 1. With radius 100, a touch
                // 50 away gives 0.5 and a touch 250 away gives 1.
                float weight = dis / radius;
                if (weight > 1) { weight = 1; }

                Vector2 velocity = getVelocityByVector3(centerPoint, v);
                if (joyStickTouchMove != null)
                {
                    joyStickTouchMove(velocity, weight);
                }
                //兼容屏幕拖出
                Vector2 moveTarget = dis * velocity;
                // The knob follows the touch direction but stops at the radius, so a touch 250
                // away places it 100 from center.
                if (dis > radius)
                {
                    moveTarget = radius * velocity;
                }

                updateUISpriteItem(moveTarget);
            }
        }
    }

    private void calcCenterPosition()
    {
        float x1 = uiSpriteBG.leftAnchor.absolute;
        float x2 = uiSpriteBG.rightAnchor.absolute;
        float y1 = uiSpriteBG.topAnchor.absolute;
        float y2 = uiSpriteBG.bottomAnchor.absolute;

        // The center is the midpoint of the anchor offsets, so left 20 and right 220 give x = 120.
        centerPoint.x = x1 + (x2 - x1) / 2;
        centerPoint.y = y2 + (y1 - y2) / 2;
    }

    private void initSelfBoxCollider()
    {
        if (type == JOYSTICK_TYPE_ENUM.joystick_type_simple)
        {
            float width = centerPoint.x + effectiveSize.getWidth();
            float height = centerPoint.y + effectiveSize.getHeight();

            // The collider's center is half its size, so it spans from the local origin. With
            // center x 120 and effective width 200, it covers 0 to 320.
            boxCollider.size = new Vector3(width, height, 0);
            boxCollider.center = new Vector3(width / 2, height / 2, 0);
        }
        else if (type == JOYSTICK_TYPE_ENUM.joystick_type_follow)
        {
            // Follow mode covers the followSize width and height, also starting at the origin.
            float width = followSize.getWidth() ;
            float height = followSize.getHeight() ;
            boxCollider.size = new Vector3(width, height, 0);
            boxCollider.center = new Vector3(width / 2, height / 2, 0f);
        }
    }

    private void firstDownFollowJoyStick(Vector2 v2)
    {
        if (followSize.containsPosition(v2))
        {
            uiSpriteBG.gameObject.SetActive(true);

            // Clamping keeps the stick at least radius away from the left and bottom edges. With
            // radius 100, a touch at (30, 400) recenters the stick at (100, 400).
            if (v2.x < radius) { v2.x = radius; }
            if (v2.y < radius) { v2.y = radius; }

            // The direction is taken from the old center before the anchors move. The begin event
            // therefore points from the previous stick position to the finger.
            Vector2 d = getVelocityByVector3(centerPoint, v2);

            //calc follow stick ui pos
            uiSpriteBG.leftAnchor.absolute = (int)(v2.x - radius);
            // Sets the background to a square of side 2·radius around the touch, then recomputes
            // the center from those anchors.
            uiSpriteBG.bottomAnchor.absolute = (int)(v2.y - radius);
            uiSpriteBG.topAnchor.absolute = (int)(v2.y + radius);
            uiSpriteBG.rightAnchor.absolute = (int)(v2.x + radius);

            calcCenterPosition();


            if (joyStickTouchBegin != null)
            {
                joyStickTouchBegin(d);
            }

            isDownSelf = true;
        }
        else
        {
            isDownSelf = false;
        }
    }

    private void firstDownSimpleStick(Vector2 v2)
    {
        if (checkEffectivePosition(v2))
        {
            if (joyStickTouchBegin != null)
            {
                Vector2 d = getVelocityByVector3(centerPoint, v2);
                joyStickTouchBegin(d);
            }
            isDownSelf = true;
        }
        else
        {
            isDownSelf = false;
        }
    }

    private bool checkEffectivePosition(Vector2 v2)
    {
        JoyStickSize size = new JoyStickSize();
        // The box is effectiveSize centered on the stick center. A center of (120,120) with size
        // 200×200 spans 20 to 220 on each axis.
        size.minX = centerPoint.x - effectiveSize.getWidth() / 2;
        size.minY = centerPoint.y - effectiveSize.getHeight() / 2;

        size.maxX = size.minX + effectiveSize.getWidth();
        size.maxY = size.minY + effectiveSize.getHeight();

        if (size.containsPosition(v2))
        {
            return true;
        }

        return false;
    }

    //得到中心点到touch点的单位向量
    public Vector2 getVelocityByVector3(Vector2 v1, Vector2 v2)
    {
        float height = v2.y - v1.y;
        float width = v2.x - v1.x;
        // Atan2 followed by cos and sin gives a unit vector. When both points coincide, Atan2(0,0)
        // is 0, so the result is (1,0).
        float angle = Mathf.Atan2(height, width);
        return new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
    }

    private void updateUISpriteItem(Vector2 v2)
    {
        uiSpriteItem.transform.localPosition = v2;
    }

    private void clearAll()
    {
        isDownSelf = false;
        // Returns the knob to the stick center, and in follow mode hides the background until the
        // next press.
        uiSpriteItem.transform.localPosition = Vector2.zero;

        if (type == JOYSTICK_TYPE_ENUM.joystick_type_follow)
        {
            uiSpriteBG.gameObject.SetActive(false);
        }
    }

    public void change()
    {
        // Toggles between modes, resets the background to the 20–220 square on both axes, and
        // recomputes the center and collider. The background becomes visible right away only when
        // switching to simple mode.
        if (type == JOYSTICK_TYPE_ENUM.joystick_type_follow)
        {
            type = JOYSTICK_TYPE_ENUM.joystick_type_simple;

            uiSpriteBG.leftAnchor.absolute = 20;
            uiSpriteBG.rightAnchor.absolute = 220;
            uiSpriteBG.bottomAnchor.absolute = 20;
            uiSpriteBG.topAnchor.absolute = 220;

            uiSpriteBG.gameObject.SetActive(true);
            calcCenterPosition();
            initSelfBoxCollider();
        }
        else
        {
            type = JOYSTICK_TYPE_ENUM.joystick_type_follow;

            uiSpriteBG.leftAnchor.absolute = 20;
            uiSpriteBG.rightAnchor.absolute = 220;
            uiSpriteBG.bottomAnchor.absolute = 20;
            uiSpriteBG.topAnchor.absolute = 220;
            uiSpriteBG.gameObject.SetActive(false);
            calcCenterPosition();
            initSelfBoxCollider();
        }
    }
}
