/*
 * Holds one PlayerCar reference as a public field and does nothing else.
 */
using UnityEngine;

public class PlayerCarViewer : MonoBehaviour
{
	public PlayerCar playerCar;
}
