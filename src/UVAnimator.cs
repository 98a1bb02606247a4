using UnityEngine;

/// <summary>
/// Plays a sprite-sheet animation by stepping the material's _MainTex offset through a size.x by
/// size.y grid of cells at frameRate, starting 0.2 seconds after Start.
/// </summary>
public class UVAnimator:MonoBehaviour
{
	public float frameRate = 30.0f;
	public Vector2 size;
	public bool isLoop = true;


	float timeToGo;
	int currentFrame;
	Vector2[] texCoord;
	ParticleSystemRenderer pRenderer;
	
	private void Start()
	{
		this.texCoord = new Vector2[Mathf.RoundToInt(this.size.x * this.size.y)];
		this.timeToGo = 1.0f / this.frameRate;
		this.CalculateCoords();
		base.InvokeRepeating("ChangeOffset", 0.2f, this.timeToGo);
	}

	private void ChangeOffset()
	{
		// On the last frame, a non-looping animation stops its repeating call and keeps that
		// frame, while a looping one wraps to frame 0.
		if (this.currentFrame == this.texCoord.Length - 1 && !this.isLoop) {
			base.CancelInvoke();
		} else if (this.currentFrame == this.texCoord.Length - 1 && this.isLoop) {
			currentFrame = 0;
		} else {
			this.currentFrame++;
		}

		base.GetComponent<Renderer>().material.SetTextureOffset("_MainTex", this.texCoord[this.currentFrame]);
	}
	
	private void CalculateCoords()
	{
		float x = 1.0f / this.size.x;
		float y = 1.0f / this.size.y;
		int frame = 0;

		// Offsets are filled row by row from (0,0). In a 4 by 2 grid the cells are 0.25 by 0.5, so
		// frame 5 gets the offset (0.25, 0.5).
		for (int i = 0; i < this.size.y; i++) {
			for (int j = 0; j < this.size.x; j++) {
				this.texCoord[frame] = new Vector2(x * j, y * i);
				frame++;
			}
		}
	}

}
