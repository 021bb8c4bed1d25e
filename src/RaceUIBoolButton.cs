/*
 * Acts as a hold button. While pressable, touch-down shrinks it to 90% of its starting scale and
 * sets isPressed, and touch-up restores the scale. isPressed is cleared on every touch-up, even
 * when the button is locked, so a press can't stick.
 */
using UnityEngine;

public class RaceUIBoolButton : MultiTouchable
{
    private Vector3 initialSize;

    public bool isPressed;
    public bool pressable = true;

    private void Awake()
    {
        this.initialSize = this.transform.localScale;
    }

    public override void OnTouchDown(Vector2 position)
    {
        if (this.pressable)
        {
            this.transform.localScale = this.initialSize*.9f;
            this.isPressed = true;
        }
    }

    public override void OnTouchUp(Vector2 position)
    {
        if (this.pressable)
        {
            this.transform.localScale = this.initialSize;
        }
        this.isPressed = false;
    }

    public void SetActive(bool active)
    {
        this.gameObject.SetActive(active);
    }
}
