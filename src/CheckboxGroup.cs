/*
 * Lays out a centred row of checkboxes, marks the first ones as checked and animates the next box.
 * Set must run first, because it stores the checkmark count that AnimateForNext uses as the index
 * of the box to animate.
 */
using UnityEngine;

public class CheckboxGroup : MonoBehaviour
{
    public SpriteRenderer[] checkmarks;
    public GameObject[] checkboxes;

    public float checkmarkWidth = 90f;

    public AnimationClip animClip;

    int checkmarkCount;

    public float AnimTime
    {
        get
        {
            return 0.55f;
        }
    }

    public void Set( int checkboxCount, int checkmarkCount )
    {
        this.checkmarkCount = checkmarkCount;

		// Centres the active boxes on zero: 3 boxes at width 90 start at -90 and sit at -90, 0 and
		// 90, while zero boxes give 0. Counts larger than the arrays throw.
		float startPos = -Mathf.Max( checkboxCount - 1, 0 ) * checkmarkWidth / 2f;

		int i = 0;
        for( ; i < checkboxCount; ++i )
        {
            checkboxes[ i ].SetActive( true );
            checkboxes[ i ].transform.localPosition = new Vector3( startPos + i * checkmarkWidth, 0f, 0f );
        }

        for( ; i < checkboxes.Length; ++i )
        {
            checkboxes[ i ].SetActive( false );
        }

        i = 0;

        for( ; i < checkmarkCount; ++i )
        {
            checkmarks[ i ].enabled = true;
        }

        for( ; i < checkmarks.Length; ++i )
        {
            checkmarks[ i ].enabled = false;
        }
    }

    public void AnimateForNext( float delay )
    {
        //Do a delay first
        this.Invoke( AnimateForNext, delay );        
    }

    public void AnimateForNext()
    {
        // Each call adds another Animation component to the box and plays the clip at double
        // speed.
        Animation animation = checkboxes[ checkmarkCount ].AddComponent<Animation>();

        animation.AddClip( animClip, animClip.name );
        animation.clip = animClip;
        animation[ animClip.name ].speed = 2f;

        animation.Play();
    }
}
