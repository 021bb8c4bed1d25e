/*
 * Draws up to three bar segments end to end, each sized as a fraction of the main bar's initial
 * width. Init records that initial scale and position only once, and Set calls it as well, so Set
 * also works before Awake.
 */
using UnityEngine;

public class ColoredBar : MonoBehaviour
{
    public Transform mainBar;
    public Transform secondaryBar;
    public Transform tertiaryBar;

    bool initialized = false;

    void Awake()
    {
        Init();
    }

    public void Init()
    {
        if( initialized )
        {
            return;
        }

        initialSize = mainBar.localScale;
        initialPosition = mainBar.localPosition;

        initialized = true;
    }

    Vector3 initialSize;
    Vector3 initialPosition;

    public void Set( float mainProgress )
    {
        Set( mainProgress, 0f, 0f );
    }

    /// <summary>
    /// Secondary starts where main ends, and tertiary starts where both end. With initial width 2
    /// at x 0, main 0.5 and secondary 0.25 give main scale 1, secondary at x 1 with scale 0.5, and
    /// tertiary at x 1.5.
    /// </summary>
    public void Set( float mainProgress, float secondaryProgress, float tertiaryProgress )
    {
        Init();

        //Main
        Vector3 scale = initialSize;
        scale.x = mainProgress * initialSize.x;
        mainBar.localScale = scale;

        //Secondary
        secondaryBar.SetLocalPositionX( initialPosition.x + initialSize.x * mainProgress );

        scale.x = secondaryProgress * initialSize.x;
        secondaryBar.localScale = scale;

        //Tertiary
        tertiaryBar.SetLocalPositionX( initialPosition.x + initialSize.x * ( mainProgress + secondaryProgress ) );

        scale.x = tertiaryProgress * initialSize.x;
        tertiaryBar.localScale = scale;
    }
}
