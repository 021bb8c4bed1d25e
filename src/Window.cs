/*
 * Show and Hide both route through virtual SetActive, which toggles the GameObject unless a
 * subclass overrides it.
 */
using UnityEngine;


public class Window : MonoBehaviour {
    public virtual void Show() {
        SetActive(true);
    }

    public virtual void Hide() {
        SetActive(false);
    }

    public virtual void SetActive(bool active) {
        gameObject.SetActive(active);
    }

    public virtual bool IsActive() {
        return gameObject.activeSelf;
    }
}
