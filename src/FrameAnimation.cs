/*
 * Plays a sprite-sheet animation by scaling the main texture to one tile and stepping its offset
 * through every tile at framerate, optionally pausing delaytime seconds and repeating.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FrameAnimation : MonoBehaviour
{
	public int tileX = 1;

	public int tileY = 1;

	public float framerate = 12f;

	public float delaytime;

	public bool loop;

	private List<Vector2> offsetArray;

	private float secPerFrame;

	private int r;

	private int c;

	private int count;

	private float timet;

	private void Start()
	{
		base.StartCoroutine(this.Play());
	}

	public IEnumerator Play()
	{
		this.offsetArray = new List<Vector2>();
		this.secPerFrame = 1f / this.framerate;
		base.GetComponent<Renderer>().material.SetTextureScale("_MainTex", new Vector2(1f / this.tileX, 1f / this.tileY));
		this.r = 0;
		while (this.r < this.tileY)
		{
			this.c = 0;
			while (this.c < this.tileX)
			{
				// Rows are stored top row first, since texture offsets start at the bottom: with
				// tileX = 2 and tileY = 2 the order is (0, 0.5), (0.5, 0.5), (0, 0), (0.5, 0).
				this.offsetArray.Add(new Vector2(this.c * 1f / this.tileX, (this.tileY - 1 - this.r) * 1f / this.tileY));
				this.c++;
			}
			this.r++;
		}
		this.count = 0;
		this.timet = 0f;
		while (true)
		{
			this.count = 0;
			while (this.count < this.tileY * this.tileX)
			{
				base.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", this.offsetArray[this.count]);
				// The last tile is held for one frame and the loop exits without advancing, so
				// count never indexes past the list.
				if (this.count == this.tileY * this.tileX - 1)
				{
					this.timet += this.secPerFrame;
					yield return new WaitForSeconds(this.secPerFrame);
					break;
				}
				this.timet += this.secPerFrame;
				yield return new WaitForSeconds(this.secPerFrame);
				this.count++;
			}
			if (!this.loop)
			{
				break;
			}
			this.timet += this.delaytime;
			yield return new WaitForSeconds(this.delaytime);
			this.timet = 0f;
		}
		yield break;
	}
}
