/*
 * Spawns a refresh sweep effect under a parent and sets its start point, end point and height from
 * the given offset, alignment and height.
 */
using UnityEngine;

public class UIRefreshEffect : GameCtrlBase
{
    public enum Alignment
    {
        Left,
        Middle,
        Right,
    }
    Vector3 pos;
    Alignment alignment;
    int height;

    public static GameObject ShowUIRefreshEffect(GameObject parent, Vector3 _pos, Alignment _alignment, int _height)
    {
        GameObject panelObj = NGUITools.AddChild(parent, (GameObject)Resources.Load("Effects/Effect_UIRefresh"));
        panelObj.name = "UIRefreshEffect";
        UIRefreshEffect panel = panelObj.GetComponent<UIRefreshEffect>();
        panel.pos = _pos;
        panel.alignment = _alignment;
        panel.height = _height;
        panel.Init();
        return panelObj;
    }

    protected override void Init()
    {
        // Every alignment travels the same -2 × pos and only the start point shifts: with pos
        // (100,0,0), Left goes from 0 to -200, Middle from 100 to -100, and Right from 200 to 0.
        switch (alignment)
        {
            case Alignment.Left:
                this["pos"].Set(Vector3.zero);
                this["from"].Set(Vector3.zero);
                this["to"].Set(-pos * 2);
                break;
            case Alignment.Middle:
                this["pos"].Set(pos);
                this["from"].Set(pos);
                this["to"].Set(-pos);
                break;
            case Alignment.Right:
                this["pos"].Set(pos * 2);
                this["from"].Set(pos * 2);
                this["to"].Set(Vector3.zero);
                break;
        }
        // The stored height is padded by 20, so 40 becomes 60.
        this["height"].Set(height + 20);
        base.Init();
    }
}
