/*
 * Shortly after start, gives every child mesh a ping-pong position tween that dips it to y -0.025,
 * with start times staggered by a number read from its name.
 */
using System.Collections;
using UnityEngine;

public class SceneObjectAnimation : MonoBehaviour
{
    public AnimationCurve curve;

    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.1f);
        PlayAnimation();
    }

    public void PlayAnimation()
    {
        int order = 0;
        TweenPosition tween;
        var targets = GetComponentsInChildren<MeshRenderer>();
        foreach (var target in targets)
        {
            // Characters 8 to 10 of the name must be digits; for "012" the delay is 1.2 seconds.
            order = int.Parse(target.name.Substring(8, 3));
            tween = UITweener.Begin<TweenPosition>(target.gameObject, 0.8f);
            tween.from = target.transform.localPosition;
            tween.to = new Vector3(target.transform.localPosition.x, -0.025f, target.transform.localPosition.z);
            tween.delay = (float)order / 10;
            tween.tweenGroup = 1;
            tween.style = UITweener.Style.PingPong;
            tween.animationCurve = curve;
        }
    }
}
