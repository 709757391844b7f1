/*
 * Spawns a level-up effect under a parent, writes the level as digit sprites into a grid and
 * destroys itself after 1.25 seconds.
 */
using UnityEngine;

public class UILevelUpEffect : GameCtrlBase
{
    int level;

    public static GameObject ShowUILevelUpEffect(GameObject parent, int _level)
    {
        GameObject panelObj = NGUITools.AddChild(parent, (GameObject)Resources.Load("Effects/Effect_LevelUp"));
        panelObj.name = "UILevelUpEffect";
        UILevelUpEffect panel = panelObj.GetComponent<UILevelUpEffect>();
        // The level must be set before Init, which reads it to build the digits.
        panel.level = _level;
        panel.Init();
        return panelObj;
    }

    protected override void Init()
    {
        InitUI();
        Destroy(gameObject, 1.25f);
        base.Init();
    }

    void InitUI()
    {
        string levelStr = level.ToString();
        int length = levelStr.Length;

        for (int i = 0; i < this["levelGrid"].target.transform.childCount; i++)
        {
            // For level 23, children 0 and 1 show 3hit_2 and 3hit_3, and every later child is
            // hidden before the grid repositions.
            if (i < length)
            {
                this["levelGrid"].target.transform.GetChild(i).GetComponent<UISprite>().spriteName = "3hit_" + level.ToString().Substring(i, 1);
            }
            else
            {
                this["levelGrid"].target.transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        this["levelGrid"].target.GetComponent<UIGrid>().Reposition();
    }
}
