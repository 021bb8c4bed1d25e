/*
 * Serializable reward of cash, premium currency and experience points, read from the XML
 * attributes "cash", "premium" and "xp"; the properties read and write the fields directly, and
 * rewards combine with +.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public struct Reward {
	[XmlAttribute("cash")]
	public int cash;
	
	[XmlAttribute("premium")]
	public int premiumCurrency;

	[XmlAttribute("xp")]
	public int xp;
	
	public Reward(int cash, int premiumCurrency, int xp) {
		this.cash = cash;
		this.premiumCurrency = premiumCurrency;
		this.xp = xp;
	}

	public int Cash {
		get { return this.cash; }
		set { this.cash = value; }
	}

	public int PremiumCurrency {
		get { return this.premiumCurrency; }
		set { this.premiumCurrency = value; }
	}

	public int Xp {
		get { return this.xp; }
		set { this.xp = value; }
	}

	public override string ToString() {
		return string.Format("[Reward: Cash={0}, PremiumCurrency={1}, Xp={2}]", this.Cash, this.PremiumCurrency, Xp);
	}

	#region Operators

	/// <summary>
	/// Adds each field separately, so (100, 1, 10) + (50, 0, 5) gives (150, 1, 15).
	/// </summary>
	public static Reward operator +(Reward reward1, Reward reward2) {
		return new Reward(
			reward1.Cash + reward2.Cash,
			reward1.PremiumCurrency + reward2.PremiumCurrency,
			reward1.Xp + reward2.Xp
		);
	}

	#endregion Operators
}
