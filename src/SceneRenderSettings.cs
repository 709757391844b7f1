/*
 * Applies per-map lighting from the StMap row. It sets colour, intensity and rotation on the light
 * of the object named SceneLighting. It then sets the global skybox from Resources/Skyboxes, along
 * with fog colour and fog start and end distances. Colour and rotation arrive as strings and are
 * parsed by Tools helpers.
 */
using UnityEngine;

public class SceneRenderSettings : MonoBehaviour
{
    /// <summary>
    /// 初始化关卡光照设置
    /// </summary>
    /// <param name="stMap"></param>
    public static void InitStoryModeSceneRenderSettings(StMap stMap)
    {
        // Requires an active object named SceneLighting that carries a Light.
        Light sceneLighting = GameObject.Find("SceneLighting").GetComponent<Light>();

        //场景灯光
        sceneLighting.color = Tools.ParseStringToColor(stMap.color);
        sceneLighting.intensity = stMap.intensity;
        sceneLighting.transform.localEulerAngles = Tools.ParseStringToVector3(stMap.rotation);

        //天空盒
        RenderSettings.skybox = Resources.Load<Material>("Skyboxes/" + stMap.skybox);

        //雾颜色
        RenderSettings.fogColor = Tools.ParseStringToColor(stMap.fogcolor);

        //雾起始点
        RenderSettings.fogStartDistance = stMap.fogstartdistance;

        //雾结束点
        RenderSettings.fogEndDistance = stMap.fogenddistance;
    }
}
