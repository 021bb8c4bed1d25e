/*
 * Stretches the object's x scale once, in Awake, by Device.UIRange relative to the design ratio.
 */
using UnityEngine;

public class HorizontalUIScaler : MonoBehaviour
{
    public float designRatio = 1.33333334f;

	void Awake()
	{
		Vector3 scale = transform.localScale;

		scale.x *= Device.UIRange / designRatio;

		transform.localScale = scale;
	}
}
