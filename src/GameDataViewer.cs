/*
 * Holds one GameData reference as a public field and does nothing else.
 */
using UnityEngine;

public class GameDataViewer : MonoBehaviour
{
	public GameData data;
}
