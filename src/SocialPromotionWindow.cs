/*
 * Slide-out social promotion panel: SetActive is overridden so Show and Hide move the window along
 * X instead of toggling its GameObject, and IsActive reports the tracked flag.
 */
using UnityEngine;

public class SocialPromotionWindow : Window, IEscapeBackable {
    public GameObject buttonOn, buttonOff;
    public BoxCollider lockCol;
    private Vector3? initialPosition;
    private bool isVisible = false;
    public float width = 500;
    public GameObject underlay;

    public override void SetActive(bool active)
    {
        isVisible = active;

        // The first call records the resting position; showing shifts left by width from it, e.g.
        // x 0 becomes -500 with the default width.
        if (!initialPosition.HasValue)
        {
            initialPosition = transform.localPosition;
        }
        if (isVisible)
        {
            transform.SetLocalPositionX(initialPosition.Value.x - width);
        }
        else
        {
            transform.SetLocalPositionX(initialPosition.Value.x);
        }
    }

    public override bool IsActive()
    {
        return isVisible;
    }

    public override void Show()
    {
        base.Show();
        EscapeButtonHandler.Register(this);
        buttonOff.SetActive(false);
        buttonOn.SetActive(true);
        // Show enables lockCol and underlay and swaps the buttons; Hide undoes each of these.
        lockCol.enabled = true;
        SocialPromotion.instance.Init();
        SocialPromotion.instance.IndicatorState(false);
        SocialMedia.instance.CheckAskPopups();
        underlay.SetActive(true);
    }

    public override void Hide()
    {
        base.Hide();
        EscapeButtonHandler.Deregister(this);
        buttonOff.SetActive(true);
        buttonOn.SetActive(false);
        lockCol.enabled = false;
        underlay.SetActive(false);
    }

    public void EscapeButtonAction()
    {
        Hide();
    }
}
