using UnityEngine;

/// <summary>
/// Slides its object along x with the finger between start and end; once let go it keeps the
/// last drag's speed and slows down.
/// </summary>
public class HorizontalRoller : Roller
{
	const float Friction = .9f;

	public float start;
	public float end;
	/// <summary>Half the view's width in world units; a drag across the whole screen moves twice that.</summary>
	public float camScale = 512f;
	public float speedFactor = 1f;
	public bool reverse;

	protected float currentCoord;
	protected float speed;
	protected bool isHeld;
	protected Vector2 lastTouchPoint;
	/// <summary>World units a screen pixel of drag is worth.</summary>
	protected float normalizeFactor;

	public override void Pressed(Vector2 touchPoint)
	{
		normalizeFactor = 2f * camScale / Screen.width;
		isHeld = true;
		speed = 0f;
		lastTouchPoint = touchPoint;
	}

	public override void Dragged(Vector2 touchPoint)
	{
		float move = (touchPoint.x - lastTouchPoint.x) * normalizeFactor;
		if (reverse)
		{
			move = -move;
		}

		currentCoord += move;
		speed = move;
		lastTouchPoint = touchPoint;
	}

	public override void Released()
	{
		isHeld = false;
	}

	void Update()
	{
		if (!isHeld)
		{
			currentCoord += speed * speedFactor;
			speed *= Friction;
		}

		if (currentCoord > end || currentCoord < start)
		{
			currentCoord = Mathf.Clamp(currentCoord, start, end);
			speed = 0f;
		}

		ApplyMove();
	}

	protected void ApplyMove()
	{
		transform.SetLocalPositionX(currentCoord);
	}
}
