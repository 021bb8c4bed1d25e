/*
 * Shows shift timing as one of four sprite states, each with a glow, pressed and released sprite.
 * RaceUI calls SetShift every frame to choose the state. A touch swaps in the pressed or released
 * sprite for that state, and a press is ignored while the button is locked or the static tutorial
 * shift block is on.
 */
using UnityEngine;

public class ShiftButton : MultiTouchButton
{
    public bool isPressed;
    public SpriteRenderer underlay;

    public Sprite[] pressedSprites;
    public Sprite[] releasedSprites;

    public SpriteRenderer glowUnderlay;
    public Sprite[] glowSprites;

    private int currentState;

    public bool pressable = true;

    /// <summary>
    /// Very early maps to 0, early and good to 1, perfect to 2, and late to 3. Any other value
    /// leaves the state as it was. Each sprite array therefore needs at least four entries.
    /// </summary>
    public void SetShift(Car.ShiftType shiftType)
    {
        switch (shiftType)
        {
            case Car.ShiftType.VeryEarly:
                SetState(0);
                break;
            case Car.ShiftType.Early1:
            case Car.ShiftType.Early2:
            case Car.ShiftType.Early3:
            case Car.ShiftType.Good:
                SetState(1);
                break;
            case Car.ShiftType.Perfect:
                SetState(2);
                break;
            case Car.ShiftType.Late:
                SetState(3);
                break;
        }
    }

    /// <summary>
    /// Picks the pressed or released sprite from isPressed, so a state change in the middle of a
    /// press keeps the pressed look.
    /// </summary>
    private void SetState(int state)
    {
        this.currentState = state;
        this.glowUnderlay.sprite = this.glowSprites[this.currentState];
        if (this.isPressed)
        {
            this.underlay.sprite = this.pressedSprites[this.currentState];
        }
        else
        {
            this.underlay.sprite = this.releasedSprites[this.currentState];
        }
    }

    public override void OnTouchDown(Vector2 position)
    {
        // The tutorial nitro block stops presses here. Touch-up still clears isPressed, so nothing
        // stays stuck.
        if (this.pressable && !RaceUI.tutorialNitroShiftBlock)
        {
            base.OnTouchDown(position);
            this.underlay.sprite = this.pressedSprites[this.currentState];
            this.isPressed = true;
        }
    }

    public override void OnTouchUp(Vector2 position)
    {
        if (this.pressable)
        {
            base.OnTouchUp(position);
            this.underlay.sprite = this.releasedSprites[this.currentState];
        }
        this.isPressed = false;
    }

    public void SetActive(bool active)
    {
        this.gameObject.SetActive(active);
    }
}
