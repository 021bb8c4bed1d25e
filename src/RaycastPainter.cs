/*
 * Shows a writable copy of tex1 on texMat. On each frame that the raycaster's ray hits within
 * distance, the copy is reset to tex1 and the hit's UV pixel is marked red. Only the current hit
 * point is therefore ever shown.
 */
using UnityEngine;

public class RaycastPainter : MonoBehaviour 
{
	public Texture2D tex1;
	public Texture2D tex2;
	private Texture2D newTex;
	
	public Material texMat;
	
	public Transform raycaster;
	public float distance = 100;
	
	// Use this for initialization
	private void Start ()
	{
		// The copy matches tex1's size, and GetPixels32 requires tex1 to be readable.
		newTex = new Texture2D(tex1.width, tex1.height);
		
		newTex.SetPixels32(tex1.GetPixels32());
		
		newTex.Apply();
		
		
		texMat.mainTexture = newTex;
	}
	
	// Update is called once per frame
	private void Update ()
	{
		RaycastHit hit;
		
		if (Physics.Raycast(raycaster.position, raycaster.forward, out hit, distance))
		{
			Vector2 pixelUV = hit.textureCoord;
			
			newTex.SetPixels32(tex1.GetPixels32());
			newTex.SetPixel((int)(pixelUV.x * tex1.width), (int)(pixelUV.y * tex1.height), Color.red);
			newTex.Apply();
		}
	}
}
