/*
 * Builds load paths for dynamically loaded assets. Each resource type maps to a fixed prefix with
 * subPath appended, and boss paths come from the boss enum's integer value.
 */
using UnityEngine;

/// <summary>
/// 路径工具类
/// 用来专门拼接动态加载需要的asset路径
/// </summary>
public class PathTool : object
{
    //通过资源类型获得资源所在的资源包路径
    public static string GetPathByResType(Resource_Type_Enum type, string subPath = "")
    {
        string resPath = string.Empty;
        // An unknown type only logs a message, leaving resPath empty, so the result is subPath
        // alone.
        switch (type)
        {
            case Resource_Type_Enum.E_EnemyDestoryEffect:
                resPath = "Prefabs/Enemy/Enemydeadeffect";
                break;
            case Resource_Type_Enum.E_Drop1:
                resPath = "Prefabs/Dropout/Drop1";
                break;
            case Resource_Type_Enum.E_Drop2:
                resPath = "Prefabs/Dropout/Drop2";
                break;
            case Resource_Type_Enum.E_Drop3:
                resPath = "Prefabs/Dropout/Drop3";
                break;
            case Resource_Type_Enum.E_Drop4:
                resPath = "Prefabs/Dropout/Drop4";
                break;
            case Resource_Type_Enum.E_Coin:
                resPath = "Prefabs/Dropout/Coin";
                break;
            case Resource_Type_Enum.E_UIEffect:
                // This prefix is a folder ending in a slash, so subPath names the asset inside it.
                resPath = "New/Effect/UI/";
                break;
            default:
                Debug.Log("GetPathByResType:" + type.ToString() + " is Null!");
                break;
        }
        return resPath + subPath;
    }

    public static string GetPathByBossType(Boss_Type_Enum bossType)
    {
        string path = string.Empty;
        // For example, a boss type whose value is 3 gives "New/Boss/Boss3".
        path = "New/Boss/Boss" + (int)bossType;
        return path;
    }
}
