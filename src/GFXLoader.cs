/*
 * Spins the object one full turn about its local Y axis at constant speed over one second, then
 * deactivates it.
 */
using UnityEngine;
using DG.Tweening;

public class GFXLoader : MonoBehaviour {

	// Use this for initialization
	void Start () {
        this.transform.DOLocalRotate(new Vector3(0, 360, 0), 1f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).OnComplete(() =>
            {
                if (this.gameObject)
                    this.gameObject.SetActive(false);
            });
	}
}
