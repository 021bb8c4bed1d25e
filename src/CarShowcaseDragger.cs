/*
 * Turns touch input into rotation input for a CarShowcase: touch down and up mark the hold, and
 * each drag event passes on the pointer movement since the previous event, rescaled to a 1024 by
 * 768 reference screen.
 */
using UnityEngine;

public class CarShowcaseDragger : Touchable
{
    public CarShowcase carShowcase;

    Vector2 lastTouchPos;
    Vector2 normalizationFactor;

    void Awake()
    {
        // A 2048-wide screen gives an x factor of 0.5, so a 100-pixel drag counts as 50; a factor
        // near zero is replaced by 1.
        normalizationFactor = new Vector2( 1024f / Screen.width, 768f / Screen.height );

        if( Mathf.Approximately( normalizationFactor.x, 0f ) )
        {
            normalizationFactor.x = 1f;
        }

        if( Mathf.Approximately( normalizationFactor.y, 0f ) )
        {
            normalizationFactor.y = 1f;
        }
    }

	public override void OnTouchDown ()
	{
		base.OnTouchDown ();

        lastTouchPos = Input.mousePosition;

        carShowcase.Pressed();
	}

	public override void OnTouchUp ()
	{
		base.OnTouchUp ();

        carShowcase.Released();
	}

    public override void OnTouchDrag ()
    {
		base.OnTouchDrag ();

		Vector2 deltaPos = (Vector2)Input.mousePosition - lastTouchPos;

        deltaPos.x *= normalizationFactor.x;
        deltaPos.y *= normalizationFactor.y;

        carShowcase.Dragged( deltaPos );

        lastTouchPos = Input.mousePosition;
    }
}
