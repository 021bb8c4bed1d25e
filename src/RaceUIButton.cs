/*
 * Press behaviour matches RaceUIBoolButton, but on MultiTouchButton. Touches reach the base class
 * only while pressable, and isPressed is cleared on every release.
 */
using UnityEngine;

public class RaceUIButton : MultiTouchButton
{
    private Vector3 initialSize;

    public bool isPressed;
    public bool pressable = true;

    private void Awake()
    {
        // The starting scale is saved once so that pressing can shrink to 90% of it and release
        // can restore it.
        this.initialSize = this.transform.localScale;
    }

    public override void OnTouchDown(Vector2 position)
    {
        if (this.pressable)
        {
            base.OnTouchDown(position);
            this.transform.localScale = this.initialSize*.9f;
            this.isPressed = true;
        }
    }

    public override void OnTouchUp(Vector2 position)
    {
        if (this.pressable)
        {
            base.OnTouchUp(position);
            this.transform.localScale = this.initialSize;
        }
        this.isPressed = false;
    }

    public void SetActive(bool active)
    {
        this.gameObject.SetActive(active);
    }
}
