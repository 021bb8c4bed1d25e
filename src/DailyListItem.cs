/*
 * Fills a daily-race list row with the title from the day number, the reward icon and amount, the
 * fuel cost and a reward picture, then draws the completion state. RefreshCompletion sets the
 * picture tint, the check or cross, the busted overlay and the visible slots for each state, and
 * SetAnimatedBusted plays a fade-in of the busted overlay. SetDaily has to run before any
 * grayscale change, since it captures the shared material that SetPicGrayscale restores.
 */
using UnityEngine;
using DG.Tweening;

public class DailyListItem : ButtonListItem
{
    const string DailyPrefabPath = "Prefabs/DailyListItem";

    public TextMesh rewardAmountDisplay;
    public GameObject fuelGroup;
	public TextMesh fuelDisplay;

	public SpriteRenderer completionPic;
	public GameObject completionSlot;

    public Transform rewardGroup;

    public SpriteRenderer charPic;
    /// <summary>
    /// Shared material captured in SetDaily; SetPicGrayscale puts it back when the grayscale
    /// returns to zero.
    /// </summary>
    Material charPicBaseMaterial;

    public GameObject bustedObject;
    SpriteRenderer bustedPic;

    public static DailyListItem CreateDaily()
    {
        return CreationHelper.Spawn<DailyListItem>( DailyPrefabPath );
    }

    public void SetDaily( DailyRaceData dailyRace, DailyState state )
    {
        nameDisplay.RefreshWithParams( new string[] { dailyRace.day.ToString() } );
        itemId = dailyRace.day.ToString();

        Reward reward = dailyRace.winReward;
        // A cash reward shows cash; anything else shows premium currency, even when both are zero.
        if( reward.Cash > 0 )
        {
            iconRenderer.sprite = MenuSprites.Instance.GetCurrencySprite( MenuSprites.CurrencySpriteType.CashBig );
            rewardAmountDisplay.text = reward.Cash.ToString( "n0", FormatHelper.numberFormatter );
        }
        else
        {
            iconRenderer.sprite = MenuSprites.Instance.GetCurrencySprite( MenuSprites.CurrencySpriteType.PremiumOrangeBig );
            rewardAmountDisplay.text = reward.PremiumCurrency.ToString( "n0", FormatHelper.numberFormatter );
        }

        // Shifts the reward group by text length: "1,000" has 5 characters, so t is (11 - 5) / 10
        // = 0.6 and x is -42.4. Lerp clamps t, so 11 or more characters give -106 and 1 or fewer
        // give 0.
        rewardGroup.SetLocalPositionX( Mathf.Lerp( -106f, 0f, ( 11 - rewardAmountDisplay.text.Length ) / 10f ) );

		fuelDisplay.text = dailyRace.fuelCost.ToString();

		//Character picture
		charPic.sprite = MenuSprites.GetIAPSprite( reward.Cash > 0 ? "cash_3" : "gold_3" );
        charPicBaseMaterial = charPic.sharedMaterial;

        RefreshCompletion( state );
    }

	/// <summary>
	/// Inactive dims the picture to dark grey, and Completed fades it, grays it, shows the busted
	/// overlay and hides fuel. ActiveFailed shows a red cross, while Failed shows a white one. Any
	/// other value only clears the completion sprite.
	/// </summary>
	public void RefreshCompletion( DailyState state )
	{
		switch( state )
		{
        case DailyState.Inactive:
            {
                completionPic.sprite = null;
                charPic.color = new Color( .255f, .255f, .255f, 1f );
                bustedObject.SetActive( false );
                SetPicGrayscale( 0f );
                completionSlot.SetActive( true );
				fuelGroup.SetActive( true );
            }
            break;
        case DailyState.Active:
            {
                completionPic.sprite = null;
                charPic.color = Color.white;
                bustedObject.SetActive( false );
                SetPicGrayscale( 0f );
                completionSlot.SetActive( false );
				fuelGroup.SetActive( true );
            }
            break;
        case DailyState.ActiveFailed:
            {
                completionPic.sprite = MenuSprites.Instance.crossSprite;
				completionPic.color = Color.red;
				charPic.color = Color.white;
				bustedObject.SetActive( false );
                SetPicGrayscale( 0f );
				completionSlot.SetActive( false );
				fuelGroup.SetActive( true );
            }
            break;
		case DailyState.Completed:
			{
                completionPic.sprite = MenuSprites.Instance.checkSprite;
				completionPic.color = Color.white;
				charPic.color = new Color( 1f, 1f, 1f, 0.313f );
				bustedObject.SetActive( true );
                SetPicGrayscale( 1f );
				completionSlot.SetActive( true );
				fuelGroup.SetActive( false );
			}
			break;
		case DailyState.Failed:
			{
                completionPic.sprite = MenuSprites.Instance.crossSprite;
                completionPic.color = Color.white;
				charPic.color = Color.white;
				bustedObject.SetActive( false );
                SetPicGrayscale( 0f );
				completionSlot.SetActive( true );
				fuelGroup.SetActive( true );
			}
			break;
		default:
			{
				completionPic.sprite = null;
			}
			break;
		}
    }

    public void SetAnimatedBusted()
    {
        completionPic.sprite = MenuSprites.Instance.checkSprite;
        charPic.color = Color.white;
        SetPicGrayscale( 0f );
        completionSlot.SetActive( false );
        fuelGroup.SetActive( true );

        bustedObject.SetActive( true );
        bustedPic = bustedObject.GetComponent<SpriteRenderer>();
        bustedPic.SetSpriteAlpha( 0f );
		
		bustedInitialScale = bustedPic.transform.localScale;

        // After 0.5 s, fades the overlay in over one second while graying the picture and
        // shrinking the overlay from twice its initial scale; progress 0.5 gives 1.5 times. At the
        // end, the slot reappears only if it still exists.
        DOTween.To( Anim, 0f, 1f, 1f )
        .SetDelay( 0.5f )
        .OnComplete( () =>
                     {
			if( completionSlot )
			{
				completionSlot.SetActive( true );
			}
		}
        );
    }

    Vector3 bustedInitialScale;

    void Anim( float progress )
    {
        bustedPic.SetSpriteAlpha( progress );
        SetPicGrayscale( progress );

        bustedObject.transform.localScale = bustedInitialScale * ( 2f - progress );
    }

    /// <summary>
    /// Reading renderer.material gives the renderer its own copy of the material. A nonzero value
    /// is written to that copy, while zero destroys the copy and restores the shared base.
    /// </summary>
    void SetPicGrayscale( float grayscale )
    {
        const string grayscalePropertyName = "_GrayscaleFactor";

        if( Mathf.Approximately( grayscale, 0f ) )
        {
            if( charPic.material != charPicBaseMaterial )
            {
                Destroy( charPic.material );
                charPic.material = charPicBaseMaterial;
            }
        }
        else
        {
            charPic.material.SetFloat( grayscalePropertyName, grayscale );
        }
    }
}
