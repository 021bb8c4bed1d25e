/*
 * Sprites come two ways: scene-assigned fields reached through the static Instance, and getters
 * that join a folder prefix with an id and load from Resources on each call. Instance is cleared
 * on destroy only while it still points here, so a newer copy stays.
 */
using UnityEngine;

/// <summary>
/// The menu's shared pictures: the ones set in the scene, and the tier, map, IAP and currency
/// pictures loaded from Resources by their id.
/// </summary>
public class MenuSprites : MonoBehaviour
{
	/// <summary>
	/// The id is appended with no separator, so GetTierSprite(3) loads "Sprites/Tiers/tier_3".
	/// </summary>
	const string TierSpritePath = "Sprites/Tiers/tier_";
	const string TierIconPath = "Sprites/TierIcons/tier_icon_";
	const string MapSpritePath = "Sprites/Map/";
	const string IAPSpritePath = "Sprites/IAP/";
	const string CurrencySpritePath = "Sprites/Currency/";

	public enum CurrencySpriteType
	{
		CashBig,
		PremiumOrangeBig
	}

	public static MenuSprites Instance { get; private set; }

	public Sprite checkSprite;
	public Sprite crossSprite;
	public Sprite policeBadge;

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public static Sprite GetSprite(string path)
	{
		// Resources.Load returns null when nothing sits at the path.
		return Resources.Load<Sprite>(path);
	}

	public static Sprite GetTierSprite(int tier)
	{
		return GetTierSprite(tier.ToString());
	}

	public static Sprite GetTierSprite(string tier)
	{
		return GetSprite(TierSpritePath + tier);
	}

	public static Sprite GetIAPSprite(string id)
	{
		return GetSprite(IAPSpritePath + id);
	}

	public Sprite GetTierIcon(int tier)
	{
		return GetSprite(TierIconPath + tier);
	}

	public Sprite GetMapSprite(string picId)
	{
		return GetSprite(MapSpritePath + picId);
	}

	public Sprite GetCurrencySprite(CurrencySpriteType type)
	{
		// The enum name is the file name, so CashBig loads "Sprites/Currency/CashBig".
		return GetSprite(CurrencySpritePath + type);
	}
}
