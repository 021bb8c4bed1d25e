/*
 * Shows a minutes-and-seconds countdown. Set starts it from the given seconds, Tick lowers it once
 * per second and stops at zero, and SetActive(false) hides the display and cancels the ticking.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class FuelCountdownDisplay : MonoBehaviour 
{
    public StringLabel display;
    private int currentSeconds;

    public void Set(int seconds, int secondsMax)
    {
        this.currentSeconds = seconds;
        this.ReinvokeRepeating(this.Tick, 1f, 1f);
        this.Refresh();
    }

    private void Tick()
    {
        --this.currentSeconds;

        // The timer keeps firing after expiry, so the display is rewritten at zero every second
        // until SetActive(false) cancels it.
        if (this.currentSeconds <= 0) {
            this.currentSeconds = 0;
        }

        this.Refresh();
    }

    private void Refresh()
    {
        // For example, 125 seconds gives "2" and "5"; the seconds are not zero-padded here.
        int minutes = this.currentSeconds / 60;
        int seconds = this.currentSeconds % 60;
        this.display.RefreshWithParams(new string[2] { minutes.ToString(), seconds.ToString() });
    }

    public void SetActive(bool active)
    {
        this.gameObject.SetActive(active);

        if (!active) {
            this.CancelInvoke(this.Tick);
        }
    }
}
