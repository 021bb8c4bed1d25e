/*
 * Paints one red pixel on the texture given through Setup, which must run before Cast. The pixel
 * goes where a forward ray from this object hits within distance, at the hit's texture coordinate
 * scaled by width and height.
 */
using UnityEngine;

public class RaycastBrush : MonoBehaviour 
{
	public float distance = 100;
	private Texture2D newTex;
	private int width;
	private int height;
	
	public void Setup(int width, int height, Texture2D tex)
	{
		this.width = width;
		this.height = height;
		newTex = tex;
	}
	
	public void Cast()
	{
		RaycastHit hit;
		
		if (Physics.Raycast(transform.position, transform.forward, out hit, distance))
		{
			Vector2 pixelUV = hit.textureCoord;
			newTex.SetPixel((int)(pixelUV.x * width), (int)(pixelUV.y * height), Color.red);
			newTex.Apply();
		}
	}
}
