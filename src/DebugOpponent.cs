/*
 * Inspector fields for debugging an opponent: switches, the opponent and a colour preset.
 */
using UnityEngine;

public class DebugOpponent : MonoBehaviour {

    public bool use;
    public bool forceUse;

	public Opponent opponent;
	
	public CarColorPreset colorOverride;
}
