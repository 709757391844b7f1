/*
 * Applies the saved fog and shadow settings at startup. A player whose lastLoginDay is 0 goes
 * straight into level 1 on Normal difficulty through the Loading scene. Anyone else goes to the UI
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Logo : MonoBehaviour
{
	void Start ()
    {
        PlayerInfo info = LocalDataService.GetPlayerInfo();
        RenderSettings.fog = info.fog;
        QualitySettings.shadows = info.shadow ? ShadowQuality.HardOnly : ShadowQuality.Disable;

        GL.Clear(false, true, Color.black);
        if(info.lastLoginDay == 0)
        {
            UIManager.gameData.GameMode = PLAY_MODE_ENUM.play_mode_customs;
            UIManager.gameData.Difficulty = Difficulty_Type_Enum.E_Normal; 
            UIManager.gameData.CurrentLevel = 1;
            Loading.NextScene = "Shooting2D";
            Loading.EnterLoadingScene();
        }
        else
        {
            GL.Clear(false, true, Color.black);
            UnityEngine.SceneManagement.SceneManager.LoadScene("UI");
        }
	}
}
