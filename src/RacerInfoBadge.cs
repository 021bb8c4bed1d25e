/*
 * Fills a racer badge with name, car, rating and a tier, police, boss or multiplayer picture, and
 * can fade and slide it in with DOTween. PrepareForAnimation sets every part to alpha zero before
 * StartAnimation runs. StartAnimation pushes the tier picture 15 units left and the main bar 15
 * units right, then tweens both back while the alpha rises to one.
 */
using DG.Tweening;
using UnityEngine;

public class RacerInfoBadge : MonoBehaviour
{

	public Transform mainBar;
	public TextMesh playerNameDisplay;
	public TextMesh carNameDisplay;
	public TextMesh ratingDisplay;
	public SpriteRenderer mainUnderlay;
	public SpriteRenderer tierPic;
	public SpriteRenderer multiplayerPic;

	private float animTime = 0.5f;

	public void Set(string playerName, string carName, int rating, int tier)
	{
		playerNameDisplay.text = playerName.ShortenTo(20);
		carNameDisplay.text = carName;
		ratingDisplay.text = rating.ToString();
		tierPic.sprite = MenuSprites.GetTierSprite(tier);
	}

	public void SetForPolice()
	{
		tierPic.sprite = MenuSprites.Instance.policeBadge;
		// Police and boss pictures reuse the tier sprite slot, drawn at reduced scales of 0.66 and
		// 0.8.
		tierPic.transform.localScale = 0.66f * Vector3.one;
	}

	public void SetForCriminal(int index)
	{
	}

	public void SetForBoss(Sprite sprite)
	{
		tierPic.sprite = sprite;
		tierPic.transform.localScale = 0.8f * Vector3.one;
	}

	public void SetForMultiplayer(Texture2D tex)
	{
		// Multiplayer badges swap the tier picture for the multiplayer picture; a null texture
		// keeps whatever sprite the multiplayer picture already had.
		this.multiplayerPic.gameObject.SetActive(true);
		this.tierPic.gameObject.SetActive(false);

		if (tex) {
			this.multiplayerPic.sprite = this.ConvertFromTexture(tex);
		}
	}

	private Sprite ConvertFromTexture(Texture2D tex)
	{
		Rect rect = new Rect(0, 0, tex.width, tex.height);
		// The pivot is centred, and 0.75 pixels per unit makes the sprite larger than its pixel
		// size in world units: a 64-pixel texture spans about 85 units.
		return Sprite.Create(tex, rect, new Vector2(0.5f, 0.5f), 0.75f);
	}

	// ----- ANIMATED APPEARANCE ----- //
	private void SetAlpha(float alpha)
	{
		playerNameDisplay.SetAlpha(alpha);
		mainUnderlay.SetSpriteAlpha(alpha);
		carNameDisplay.SetAlpha(alpha);
		ratingDisplay.SetAlpha(alpha);
		tierPic.SetSpriteAlpha(alpha);
		multiplayerPic.SetSpriteAlpha(alpha);
	}

	public void PrepareForAnimation()
	{
		SetAlpha(0f);
	}

	public void StartAnimation(float delay)
	{
		// The positions captured here, before the offsets, are the rest positions the tweens
		// return to.
		Vector3 localPos = tierPic.transform.localPosition;
		tierPic.transform.SetLocalPositionX(localPos.x - 15f);

		Vector3 mainBarPos = mainBar.localPosition;
		mainBar.SetLocalPositionX(mainBarPos.x + 15f);

		Sequence seq = DOTween.Sequence();
		seq.Append(tierPic.transform.DOLocalMoveX(localPos.x, animTime).SetEase(Ease.OutBack).SetDelay(delay));
		// Joined tweens start alongside the first one, so both moves and the fade run together
		// over animTime.
		seq.Join(mainBar.DOLocalMoveX(mainBarPos.x, animTime).SetEase(Ease.OutBack));
		seq.Join(DOTween.To(SetAlpha, 0f, 1f, animTime));
		seq.Play();
	}

	// ----- METHODS ---- //
	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}

}
