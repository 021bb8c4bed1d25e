/*
 * Brightens a set of sprites while pressed by setting their material's _ColorAmp to 1.3, and sets
 * it back to 1 on release.
 */
using UnityEngine;

public class MenuButtonFlash : MonoBehaviour {

	public SpriteRenderer[] sprites;

	public void OnPress()
	{
		for(int a = 0; a < sprites.Length; a++)
		{
			sprites[a].material.SetFloat("_ColorAmp",1.3f);
			}
		}
	public void OnRelease()
	{
		for(int a = 0; a < sprites.Length; a++)
		{
			sprites[a].material.SetFloat("_ColorAmp",1f);
			}
		}
	}
