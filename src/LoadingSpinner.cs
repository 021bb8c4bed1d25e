/*
 * Spins the down transform a full turn about its local z axis every 0.3 seconds, linearly and
 * without end.
 */
using UnityEngine;
using DG.Tweening;

public class LoadingSpinner : MonoBehaviour {

	public Transform down;

	// Use this for initialization
	void Start () {
		down.DOLocalRotate(new Vector3(0,0,360), 0.3f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetRelative().SetLoops(-1);
	}
}
