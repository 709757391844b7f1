/*
 * Animates an entrance effect. Before the game begins, ps1 and ps2 grow each frame until ps1's
 * start size reaches 2. Once the game begins, both shrink until ps1 reaches 0, and then the object
 * destroys itself.
 */
using UnityEngine;

public class Entrance : MonoBehaviour
{
    [SerializeField] private ParticleSystem ps1;
    [SerializeField] private ParticleSystem ps2;

    private float ps1MaxSize = 2;

    private void Update()
    {
        if (!LevelManager.gameIsBegin)
        {
            if (ps1.main.startSizeMultiplier < ps1MaxSize)
            {
                ParticleAnimation(1);
            }
        }

        if (LevelManager.gameIsBegin)
        {
            if (ps1.main.startSizeMultiplier > 0)
            {
                ParticleAnimation(-1);
            }
        }
        
        if(LevelManager.gameIsBegin)
        {
            if (ps1.main.startSizeMultiplier <= 0)
            {
                Destroy(gameObject);
            }
        }
    }

    private void ParticleAnimation(float sign)
    {
        var ps1Main = ps1.main;
        var ps2Main = ps2.main;
        // ps1 changes by 2 units per second, so growing from 0 to the maximum takes about one
        // second; ps2 changes 40 times slower.
        ps1Main.startSizeMultiplier += Time.deltaTime * 2 * sign;
        ps2Main.startSizeMultiplier += Time.deltaTime * 0.05f * sign;
    }
}
