/*
 * Holds a Roller reference and an isInputValid flag; its three touch handlers do nothing.
 */
using UnityEngine;

public class RollerButtonComponent : MonoBehaviour {

	public Roller roller;	

	public bool isInputValid;

	
	public void Pressed()
	{
		}

	public void Dragged(Vector2 touchDelta)
	{
		}

	public void Released()
	{
		}
	}
