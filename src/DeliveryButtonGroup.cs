/*
 * Shows a skip price in premium currency and a countdown in seconds that ticks once a second until
 * SetActive(false) cancels it.
 */
using UnityEngine;

public class DeliveryButtonGroup : MonoBehaviour
{
    public MonoBehaviour control;

    public PriceButton button;
    public TextMesh timeDisplay;

    int secondsToGo;

    public void SetDelivery( int skipPremium, int seconds )
    {
        button.Set( new Price( 0, skipPremium ) );

        secondsToGo = seconds;
        RefreshTime();

        if( secondsToGo > 0 )
        {
            this.ReinvokeRepeating( Tick, 1f, 1f );
        }
    }

    void Tick()
    {
        // The count stops at zero, but the tick keeps running until it is cancelled.
        secondsToGo --;

        if( secondsToGo < 0 )
        {
            secondsToGo = 0;
        }

        RefreshTime();
    }

    void RefreshTime()
    {
        timeDisplay.text = FormatHelper.FormatSeconds( secondsToGo );
    }

    public void SetActive( bool active )
    {
        if( !active )
        {
            this.CancelInvoke( Tick );
        }

		gameObject.SetActive( active );
    }

    void SkipDeliveryAction()
    {
        // Calls the method of the same name on control through Unity's name-based Invoke.
        control.Invoke( "SkipDeliveryAction", 0f );
    }
}
