/*
 * Holds the nitro flame mount points that CarModel.SetExtraPartGroup uses in race mode.
 */
using UnityEngine;

public class CarModelPartGroup : MonoBehaviour {

	public GameObject[] nitroEffectSlots;
}
