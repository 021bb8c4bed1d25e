/*
 * Inspector fields for debugging the player: a switch, car parameters and a colour preset.
 */
using UnityEngine;

public class DebugPlayer : MonoBehaviour {

    public bool use;

	public CarParams carParams;

	public CarColorPreset colorOverride;
}
