/*
 * Holds XML-loaded shop configuration: regular items, special offers and starter packs. Setup must
 * run after loading to index the raw arrays into id-keyed dictionaries and to attach threshold
 * conditions to the three known special offers. Those conditions then decide, from a player's cash
 * and premium balances, which of three reward variants a special offer shows and which suffixed id
 * identifies it. GetRewardById maps such an id back to its reward.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[System.Serializable]
public class ShopData
{
    [XmlArray("shopItems")]
    [XmlArrayItem("item")]
    public Item[] rawItems;

    [XmlArray("specialShopItems")]
    [XmlArrayItem("item")]
    public SpecialItem[] rawSpecialItems;

    public StarterPackData[] starterPacks;

    public float extFuelReferenceCost;
    public float unlFuelReferenceCost;

    [XmlIgnore]
    public Dictionary<string, Item> items = new Dictionary<string, Item>();

    [XmlIgnore]
    public Dictionary<string, SpecialItem> specialItems = new Dictionary<string, SpecialItem>();

    public float[] bossCarReferenceCosts = new float[5];

    public ShopData()
    {
    }

    /// <summary>
    /// Rebuilds both lookups from scratch. rawItems must be non-null, and a duplicate id in either
    /// array makes Dictionary.Add throw, which stops the rebuild partway.
    /// </summary>
    public void Setup()
    {
        items.Clear();
        for (int i = 0; i < rawItems.Length; i++)
        {
            items.Add(rawItems[i].id, rawItems[i]);

        }

        specialItems.Clear();
        if (rawSpecialItems != null)
        {
            foreach (var specialItem in rawSpecialItems)
            {
                // Only these three ids receive conditions, and the variant methods call those
                // conditions, so the variant methods can be used only with these ids.
                switch (specialItem.id)
                {
                    case "special_iap_1":
                        // As the names stand, cashCondition tests the premium balance and
                        // premCondition tests the cash balance.
                        specialItem.cashCondition = (cash, prem) => prem > 90;
                        specialItem.premCondition = (cash, prem) => cash > 200000;
                        break;
                    case "special_iap_2":
                        specialItem.cashCondition = (cash, prem) => prem > 165;
                        specialItem.premCondition = (cash, prem) => cash > 500000;
                        break;
                    case "special_iap_3":
                        specialItem.cashCondition = (cash, prem) => prem > 345;
                        specialItem.premCondition = (cash, prem) => cash > 1000000;
                        break;
                }
                specialItems.Add(specialItem.id, specialItem);
            }
        }
    }

    /// <summary>
    /// Scans rawItems rather than the dictionary, so the result keeps array order; if nothing
    /// matches, it returns an empty array.
    /// </summary>
    public Item[] GetItemsByType(CurrencyType currencyType)
    {
        var returnItems = new List<Item>();
        foreach (var rawItem in rawItems)
        {
            if (rawItem.type == currencyType)
            {
                returnItems.Add(rawItem);
            }
        }

        return returnItems.ToArray();
    }

    /// <summary>
    /// Tiers 1–2 map to offer 1 and tiers 3–4 to offer 2; every other value, including 0, negatives
    /// and 5 or higher, gets offer 3. Setup must have run first, or the lookup throws
    /// KeyNotFoundException.
    /// </summary>
    public SpecialItem GetSpecialItemForTier(int tier)
    {
        switch (tier)
        {
            case 1:
            case 2:
                return specialItems["special_iap_1"];
            case 3:
            case 4:
                return specialItems["special_iap_2"];
            default:
                return specialItems["special_iap_3"];
        }
    }

    [Serializable]
    public class SpecialItem
    {
        public string id;
        public Reward comboVariantAmount;
        public Reward cashVariantAmount;
        public Reward premiumVariantAmount;
        public string descriptionExtra;
        public string extra;
        public float referenceCost;

        [XmlIgnore]
        public Func<int, int, bool> cashCondition;

        [XmlIgnore]
        public Func<int, int, bool> premCondition;

        public SpecialItem()
        {
        }

        /// <summary>
        /// If exactly one condition is true, that single-currency variant is chosen; if both or
        /// neither are true, the combo is returned. Example for special_iap_1 with cash 300000 and
        /// premium 50: cashCondition (premium &gt; 90) is false and premCondition (cash &gt;
        /// 200000) is true, so premiumVariantAmount is returned.
        /// </summary>
        public Reward GetCurrentVariantAmount(int playerCash, int playerPremium)
        {
            var cashTrue = cashCondition(playerCash, playerPremium);
            var premTrue = premCondition(playerCash, playerPremium);

            if (cashTrue && !premTrue)
            {
                return cashVariantAmount;
            }

            if (!cashTrue && premTrue)
            {
                return premiumVariantAmount;
            }

            return comboVariantAmount;
        }

        /// <summary>
        /// Makes the same decision as GetCurrentVariantAmount and encodes the result as a suffix on
        /// the id, which GetRewardById reverses.
        /// </summary>
        public string GetCurrentVariantId(int playerCash, int playerPremium)
        {
            var cashTrue = cashCondition(playerCash, playerPremium);
            var premTrue = premCondition(playerCash, playerPremium);

            if (cashTrue && !premTrue)
            {
                return id + "_cash";
            }

            if (!cashTrue && premTrue)
            {
                return id + "_gold";
            }

            return id + "_combo";
        }

        /// <summary>
        /// Any id without the _cash or _gold suffix, including one ending in _combo, resolves to
        /// the combo reward.
        /// </summary>
        public Reward GetRewardById(string id)
        {
            if (id.EndsWith("_cash"))
            {
                return cashVariantAmount;
            }

            if (id.EndsWith("_gold"))
            {
                return premiumVariantAmount;
            }

            return comboVariantAmount;
        }
    }

    [Serializable]
    public class Item
    {
        public string id;
        public CurrencyType type;
        public string titleId;
        public Reward amount;
        public Reward freeAmount;
        public string extra;
        public float referenceCost;

        public Item()
        {
        }
    }
}

[Serializable]
public class StarterPackData
{
    public string id;
    public int tier;
    public bool needsCarFromCurrentTier;
    public bool playerHasEndlessEnergy;
    public bool needsCashSpent;
    public float needsCashSpentMoreThanAmount;
    public string carId;
    public CurrencyPack currency1;
    public CurrencyPack currency2;
    public bool hasUnlimitedFuel;
    public int discountPercent;
    public float referenceCost;
    public int time;

    public StarterPackData()
    {

    }

    public bool HasCar()
    {
        return !string.IsNullOrEmpty(carId);
    }

    public bool HasUnlimitedFuel()
    {
        return hasUnlimitedFuel;
    }

    /// <summary>
    /// A currency slot counts as present only when it exists and has a non-empty picId; its amount
    /// is not checked.
    /// </summary>
    public bool HasCurrency1()
    {
        return currency1 != null && !String.IsNullOrEmpty(currency1.picId);
    }

    public bool HasCurrency2()
    {
        return currency2 != null && !String.IsNullOrEmpty(currency2.picId);
    }

    /// <summary>
    /// A pack is consumable only when it grants neither a car nor unlimited fuel, so currency-only
    /// packs count as consumable.
    /// </summary>
    public bool IsConsumable()
    {
        return !HasCar() && !HasUnlimitedFuel();
    }

    [Serializable]
    public class CurrencyPack
    {
        public string picId;
        public CurrencyType type;
        public int amount;

        public CurrencyPack()
        {
        }
    }
}
