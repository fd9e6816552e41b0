/*
 * Animates a sprite sheet by picking a grid cell from elapsed time and setting the main texture's
 * offset and scale to that cell.
 */
using UnityEngine;

public class SpriteTexture : MonoBehaviour
{	
	public int uvAnimationTileX = 27;	
	public int uvAnimationTileY = 1;	
	public float framesPerSecond = 10.0f;
	public Texture sprite;

	void Update () {
		int frame = (int)(Time.time * framesPerSecond);
	    // At 10 frames per second and 27 cells, 3.0 seconds gives frame 30, which wraps to cell 3.
	    frame = frame % (uvAnimationTileX * uvAnimationTileY);
		Vector2 size = new Vector2 (1.0f / uvAnimationTileX, 1.0f / uvAnimationTileY);
    	int u = frame % uvAnimationTileX;
    	int v = frame / uvAnimationTileX;
		Vector2 offset = new Vector2 (u * size.x, 1.0f - size.y - v * size.y);
		renderer.material.SetTextureOffset ("_MainTex", offset);
		renderer.material.SetTextureScale ("_MainTex", size);
	}
}
