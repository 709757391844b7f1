/*
 * Grows particle start sizes during the first 2 seconds after enabling and zeroes them on disable,
 * so each reuse grows again from zero.
 */
using UnityEngine;
using UnityEngine.UI;


public class BulletParticleResize : MonoBehaviour
{
    public ParticleSystem[] particles;
    public float[] particleMaxSize;

    float startTime;

    private void OnEnable()
    {
        startTime = Time.time;
    }


    private void Update()
    {
        Resize();
    }

    private void Resize()
    {
        if (Time.time - startTime <= 2f)
        {
            for (int i = 0; i < particles.Length; i++)
            {
                ParticleSystem.MainModule main = particles[i].main;
                // Adds half the max size per second: a max of 4 grows by 2 per second and reaches
                // about 4 after 2 s from zero.
                main.startSizeMultiplier += Time.deltaTime * particleMaxSize[i] / 2f;
            }
        }
    }

    private void OnDisable()
    {
        for (int i = 0; i < particles.Length; i++)
        {
            ParticleSystem.MainModule main = particles[i].main;
            main.startSizeMultiplier = 0;
        }
    }
}
