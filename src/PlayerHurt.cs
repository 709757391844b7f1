using UnityEngine;

public class PlayerHurt : MonoBehaviour {

	/// <summary>
	/// 图片
	/// </summary>
	public UISprite sprite;
	/// <summary>
	/// 颜色动画
	/// </summary>
	public TweenColor tweenColor;

	/// <summary>
	/// 受伤了
	/// </summary>
	public void Build()
	{
		// The sprite is set to a red flash at 96/255 alpha, and the colour tween then fades it
		// from there.
		sprite.color = new Color (1,0,0,96f/255f);
		tweenColor.ResetToBeginning ();
		tweenColor.PlayForward ();
	}
}
