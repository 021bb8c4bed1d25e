/*
 * Serializable cost in cash and premium currency, read from the XML attributes "cash" and
 * "premium" and saved as "cash.premium" text; the Has checks count a value as a price only when it
 * is above zero.
 */
using System;
using System.Xml.Serialization;

[Serializable]
[XmlType("price")]
public struct Price {
	[XmlAttribute("cash")]
	public int cash;
	
	[XmlAttribute("premium")]
	public int premiumCurrency;

	public Price(int cash, int premiumCurrency) {
		this.cash = cash;
		this.premiumCurrency = premiumCurrency;
	}

	public int Cash {
		get { return this.cash; }
	}

	public int PremiumCurrency {
		get { return this.premiumCurrency; }
	}

	public bool HasBothPrices() {
		return (this.Cash > 0 && this.PremiumCurrency > 0);
	}

	public bool HasAnyPrice() {
		return (this.Cash > 0 || this.PremiumCurrency > 0);
	}

	public bool HasCashPrice() {
		return (this.Cash > 0);
	}

	public bool HasPremiumPrice() {
		return (this.PremiumCurrency > 0);
	}

	/// <summary>
	/// GetSave and LoadFrom round-trip through the '.' separator: Price(500, 3) saves as "500.3"
	/// and loads back from the first two parsed values.
	/// </summary>
	public static Price LoadFrom(string data) {
		var parts = Helper.ParseStringToIntArray(data, '.');
		return new Price(parts[0], parts[1]);
	}

	public string GetSave() {
		return this.Cash.ToString() + '.' + this.PremiumCurrency;
	}

	public override string ToString() {
		return string.Format("[Price: cash={0}, premium={1}]", this.Cash, this.PremiumCurrency);
	}
}
