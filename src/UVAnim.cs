/*
 * Steps the renderer's main texture offset from elapsed time, playing scrollSpeed frames per
 * second across a grid countX wide and countY tall.
 */
using UnityEngine;

public class UVAnim : MonoBehaviour
{

  public int scrollSpeed = 50;
  public int countX = 1;
  public int countY = 1;
  private float offsetX;
  private float offsetY;
  private Renderer render;
  // Use this for initialization
  void Start()
  {
    render = GetComponent<Renderer>();
  }

  // Update is called once per frame
  void Update()
  {
    float frame = Mathf.Floor(Time.time * scrollSpeed);
    offsetX = frame / countX;
    // Drops by 1/countY each time a row of countX frames completes, e.g. frame 5 on a 4×2 grid
    // gives x 1.25, y −0.5.
    offsetY = -(frame - frame % countX) / countY / countX;
    render.material.SetTextureOffset("_MainTex", new Vector2(offsetX, offsetY));

    if (offsetX > 100 || offsetX < -100)
    {
      offsetX = 0;
    }
    if (offsetY > 100 || offsetY < -100)
    {
      offsetY = 0;
    }
  }
}
