using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The game's fixed data: cars, paints, decals, the races of each tier, difficulty thresholds,
/// levels, opponent names, credits, shop, mechanic and tutorial settings. LoadFromXML reads it
/// from the XML/GameData text asset; the Load…FromRaw methods refill parts of it from the TSV
/// sheets of the debug import (RawManager), whose first row names the columns.
/// </summary>
[Serializable]
[XmlRoot("gameData")]
public class GameData
{
	private const string ResourcePath = "XML/GameData";
	private const string SourcePath = "src/Resources/XML/GameData.xml";
	private const string ExternalFileName = "GameData.xml";

	public static GameData instance;

	[XmlArray("cars")]
	[XmlArrayItem("car")]
	public List<CarData> cars = new List<CarData>();

	[XmlArray("colorPresets")]
	[XmlArrayItem("color")]
	public List<CarColorPreset> colorPresets = new List<CarColorPreset>();

	[XmlArray("decals")]
	[XmlArrayItem("decal")]
	public List<DecalData> decals = new List<DecalData>();

	/// <summary>
	/// raceTiers[0] is tier 1.
	/// </summary>
	[XmlArray("raceTiers")]
	[XmlArrayItem("tier")]
	public List<RaceTier> raceTiers = new List<RaceTier>();

	/// <summary>
	/// difficulties[0] is tier 1.
	/// </summary>
	[XmlArray("difficulties")]
	[XmlArrayItem("tier")]
	public List<DifficultyThresholdGroup> difficulties = new List<DifficultyThresholdGroup>();

	/// <summary>
	/// levelXps[n] is the total xp at which a player of level n reaches level n + 1.
	/// </summary>
	[XmlArray("levelXps")]
	[XmlArrayItem("xp")]
	public int[] levelXps = new int[0];

	/// <summary>
	/// Names given to street race opponents.
	/// </summary>
	[XmlArray("names")]
	[XmlArrayItem("name")]
	public List<string> names = new List<string>();

	[XmlArray("credits")]
	[XmlArrayItem("line")]
	public List<string> credits = new List<string>();

	public ShopData shopData = new ShopData();

	public MechanicData mechanic = new MechanicData();

	public TutorialData tutorialData = new TutorialData();

	public static void LoadFromXML()
	{
		TextAsset asset = Resources.Load<TextAsset>(ResourcePath);
		using (var reader = new StringReader(asset.text))
		{
			instance = (GameData)new XmlSerializer(typeof(GameData)).Deserialize(reader);
		}
		instance.Setup();
	}

	/// <summary>
	/// Writes the data to the game's source (src/Resources/XML/GameData.xml, relative to the working
	/// folder), or with external to GameData.xml in Application.persistentDataPath.
	/// </summary>
	public static void SaveToXML(bool external)
	{
		string path = external ? Path.Combine(Application.persistentDataPath, ExternalFileName) : SourcePath;
		Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
		var namespaces = new XmlSerializerNamespaces();
		namespaces.Add("", "");
		using (var writer = new StreamWriter(path))
		{
			new XmlSerializer(typeof(GameData)).Serialize(writer, instance, namespaces);
		}
	}

	/// <summary>
	/// Builds the shop's lookups and gives every race group its tier.
	/// </summary>
	public void Setup()
	{
		shopData.Setup();
		SetupTiers();
	}

	public CarData GetCar(string id)
	{
		return cars.Find(c => c.id == id);
	}

	public CarColorPreset GetColorPreset(int id)
	{
		return colorPresets.Find(c => c.id == id);
	}

	public DecalData GetDecal(string id)
	{
		return decals.Find(d => d.id == id);
	}

	public void ClearCars()
	{
		cars.Clear();
	}

	public void ClearRaces()
	{
		raceTiers.Clear();
	}

	#region Races from raw

	public void LoadInfluenceRacesFromRaw(string[][] data)
	{
		foreach (var tier in ByTier(data))
		{
			GetOrAddTier(tier.Key).influenceRaceGroup.races = tier.Select(row => ReadRace(new InfluenceRaceData(), row)).ToArray();
		}
		SetupTiers();
	}

	public void LoadBossFromRaw(string[][] data)
	{
		foreach (var tier in ByTier(data))
		{
			GetOrAddTier(tier.Key).bossRaceGroup.races = tier.Select(row =>
			{
				BossRaceData race = ReadRace(new BossRaceData(), row);
				race.picIdOverride = Text(row, "picIdOverride");
				return race;
			}).ToArray();
		}
		SetupTiers();
	}

	public void LoadDailyRacesFromRaw(string[][] data)
	{
		foreach (var tier in ByTier(data))
		{
			GetOrAddTier(tier.Key).dailyRaceGroup.races = tier.Select(row =>
			{
				DailyRaceData race = ReadRace(new DailyRaceData(), row);
				race.day = Int(row, "day");
				race.carModelOverride = Text(row, "carModelOverride");
				race.carNameOverride = Text(row, "carNameOverride");
				race.criminalPicIndex = Int(row, "criminalPicIndex");
				return race;
			}).OrderBy(race => race.day).ToArray();
		}
		SetupTiers();
	}

	public void LoadZoneFromRaw(string[][] data)
	{
		foreach (var tier in ByTier(data))
		{
			GetOrAddTier(tier.Key).zoneRaceGroup.races = tier.Select(row =>
			{
				ZoneRaceData race = ReadRace(new ZoneRaceData(EnumCell<ZoneRaceData.Rank>(row, "rank")), row);
				race.targetTimeModMinus = Int(row, "targetTimeModMinus");
				race.targetTimeModPlus = Int(row, "targetTimeModPlus");
				return race;
			}).OrderBy(race => race.rank).ToArray();
		}
		SetupTiers();
	}

	public void LoadModifiedFromRaw(string[][] data)
	{
		foreach (var tier in ByTier(data))
		{
			GetOrAddTier(tier.Key).modifiedGroup.races = tier.Select(row =>
			{
				ModifiedRaceData race = ReadRace(new ModifiedRaceData(), row);
				race.playerUpgrades = Upgrades(row, "playerUpgrades");
				return race;
			}).ToArray();
		}
		SetupTiers();
	}

	public void LoadMasterFromRaw(string[][] data)
	{
		foreach (var tier in ByTier(data))
		{
			GetOrAddTier(tier.Key).masterRaceGroup.races = tier.Select(row => ReadRace(new MasterRaceData(), row)).ToArray();
		}
		SetupTiers();
	}

	public void LoadLimitedFromRaw(string[][] data)
	{
		foreach (var tier in ByTier(data))
		{
			GetOrAddTier(tier.Key).limitedRaceGroup.races = tier.Select(row => ReadRace(new LimitedRaceData(), row)).ToArray();
		}
		SetupTiers();
	}

	/// <summary>
	/// One row per group: tier, group (zone, daily, influence, limited, master, modified, boss),
	/// its map position x and y and its map picture.
	/// </summary>
	public void LoadMapInfo(string[][] data)
	{
		foreach (var row in Rows(data))
		{
			RaceTier tier = GetOrAddTier(Int(row, "tier"));
			switch (Text(row, "group"))
			{
				case "zone": SetMapInfo(tier.zoneRaceGroup, row); break;
				case "daily": SetMapInfo(tier.dailyRaceGroup, row); break;
				case "influence": SetMapInfo(tier.influenceRaceGroup, row); break;
				case "limited": SetMapInfo(tier.limitedRaceGroup, row); break;
				case "master": SetMapInfo(tier.masterRaceGroup, row); break;
				case "modified": SetMapInfo(tier.modifiedGroup, row); break;
				case "boss": SetMapInfo(tier.bossRaceGroup, row); break;
				default: throw new FormatException("Unknown race group " + Text(row, "group"));
			}
		}
		SetupTiers();
	}

	#endregion

	#region Cars from raw

	public void LoadColorsFromRaw(string[][] data)
	{
		colorPresets = Rows(data).Select(row => new CarColorPreset
		{
			id = Int(row, "id"),
			bodyColor = CarColorPreset.FromHex(Text(row, "body")),
			specColor = CarColorPreset.FromHex(Text(row, "spec"))
		}).ToList();
	}

	/// <summary>
	/// Adds the cars of the sheet, or updates those already there, in the sheet's order.
	/// </summary>
	public void LoadCarsFromRaw(string[][] data)
	{
		foreach (var row in Rows(data))
		{
			CarData car = GetCar(Text(row, "id"));
			if (car == null)
			{
				car = new CarData { id = Text(row, "id") };
				cars.Add(car);
			}
			car.displayName = Text(row, "name");
			car.modelId = Text(row, "model");
			car.tier = Int(row, "tier");
			car.ratingBase = Int(row, "rating");
			car.price = PriceCell(row, "price");
			car.stats = Stats(row);
		}
	}

	public void LoadManufacturersFromRaw(string[][] data)
	{
		foreach (var row in Rows(data))
		{
			CarData car = FindCar(row);
			if (car != null)
			{
				car.manufacturer = Text(row, "manufacturer");
			}
		}
	}

	/// <summary>
	/// One row per car and slot: rating and stats each level adds, and the prices of levels 1 to 5
	/// (price1 to price5, each cash.premium).
	/// </summary>
	public void LoadUpgradesFromRaw(string[][] data)
	{
		foreach (var car in ByCar(data))
		{
			car.Key.upgrades = car.Select(row => new CarUpgradeData
			{
				type = EnumCell<UpgradeType>(row, "type"),
				ratingPerLevel = Int(row, "rating"),
				statsPerLevel = Stats(row),
				prices = Enumerable.Range(1, CarData.MaxUpgradeLevel).Select(level => PriceCell(row, "price" + level)).ToArray()
			}).ToArray();
		}
	}

	public void LoadDecalsFromRaw(string[][] data)
	{
		decals = Rows(data).Select(row => new DecalData
		{
			id = Text(row, "id"),
			textureName = Text(row, "texture"),
			price = PriceCell(row, "price"),
			cashBonus = Int(row, "cashBonus")
		}).ToList();
	}

	public void LoadDecalConnectionsFromRaw(string[][] data)
	{
		foreach (var car in ByCar(data))
		{
			car.Key.decals = car.Select(row => new CarDecalData
			{
				decalId = Text(row, "decal"),
				defaultColorId = Int(row, "defaultColor")
			}).ToArray();
		}
	}

	public void LoadColorConnectionsFromRaw(string[][] data)
	{
		foreach (var car in ByCar(data))
		{
			car.Key.colorIds = car.Select(row => Int(row, "color")).ToArray();
		}
	}

	/// <summary>
	/// One row per car: idle and maximum revs, then the torque curve in the columns torque1,
	/// torque2… (an empty cell ends it).
	/// </summary>
	public void LoadEngine(string[][] data)
	{
		foreach (var row in Rows(data))
		{
			CarData car = FindCar(row);
			if (car != null)
			{
				car.idleRpm = Int(row, "idleRpm");
				car.maxRpm = Int(row, "maxRpm");
				car.torqueCurve = Numbered(row, "torque").Select(cell => Float(cell)).ToArray();
			}
		}
	}

	/// <summary>
	/// One row per car: the final drive, then the gear ratios in gear1, gear2…
	/// </summary>
	public void LoadGears(string[][] data)
	{
		foreach (var row in Rows(data))
		{
			CarData car = FindCar(row);
			if (car != null)
			{
				car.finalDrive = Float(Text(row, "finalDrive"));
				car.gearRatios = Numbered(row, "gear").Select(cell => Float(cell)).ToArray();
			}
		}
	}

	public void LoadPartGroupsFromRaw(string[][] data)
	{
		foreach (var car in ByCar(data))
		{
			car.Key.partGroups = car.Select(row => new CarPartGroupData
			{
				id = Text(row, "id"),
				path = Text(row, "path"),
				price = PriceCell(row, "price")
			}).ToArray();
		}
	}

	#endregion

	#region Shop and the rest from raw

	/// <summary>
	/// One row per shop entry, its kind in the first column: item (a cash or premium pack),
	/// special (a special offer: amount is the combo variant), fuelExtension, unlimitedFuel and
	/// bossCar (reference costs, the boss cars in order).
	/// </summary>
	public void LoadShopFromRaw(string[][] data)
	{
		var items = new List<ShopData.Item>();
		var specialItems = new List<ShopData.SpecialItem>();
		var bossCarCosts = new List<float>();
		foreach (var row in Rows(data))
		{
			switch (Text(row, "kind"))
			{
				case "item":
					items.Add(new ShopData.Item
					{
						id = Text(row, "id"),
						type = EnumCell<CurrencyType>(row, "type"),
						titleId = Text(row, "titleId"),
						amount = RewardCell(row, "amount"),
						freeAmount = RewardCell(row, "freeAmount"),
						extra = Text(row, "extra"),
						referenceCost = Float(Text(row, "referenceCost"))
					});
					break;
				case "special":
					specialItems.Add(new ShopData.SpecialItem
					{
						id = Text(row, "id"),
						comboVariantAmount = RewardCell(row, "amount"),
						cashVariantAmount = RewardCell(row, "cashVariant"),
						premiumVariantAmount = RewardCell(row, "premiumVariant"),
						descriptionExtra = Text(row, "descriptionExtra"),
						extra = Text(row, "extra"),
						referenceCost = Float(Text(row, "referenceCost"))
					});
					break;
				case "fuelExtension":
					shopData.extFuelReferenceCost = Float(Text(row, "referenceCost"));
					break;
				case "unlimitedFuel":
					shopData.unlFuelReferenceCost = Float(Text(row, "referenceCost"));
					break;
				case "bossCar":
					bossCarCosts.Add(Float(Text(row, "referenceCost")));
					break;
				default:
					throw new FormatException("Unknown shop entry " + Text(row, "kind"));
			}
		}
		shopData.rawItems = items.ToArray();
		shopData.rawSpecialItems = specialItems.ToArray();
		shopData.bossCarReferenceCosts = bossCarCosts.ToArray();
		shopData.Setup();
	}

	public void LoadStarterPacksFromRaw(string[][] data)
	{
		shopData.starterPacks = Rows(data).Select(row => new StarterPackData
		{
			id = Text(row, "id"),
			tier = Int(row, "tier"),
			needsCarFromCurrentTier = Bool(row, "needsCarFromCurrentTier"),
			playerHasEndlessEnergy = Bool(row, "playerHasEndlessEnergy"),
			needsCashSpent = Bool(row, "needsCashSpent"),
			needsCashSpentMoreThanAmount = Float(Text(row, "needsCashSpentMoreThanAmount")),
			carId = Text(row, "carId"),
			currency1 = CurrencyPackCells(row, "currency1"),
			currency2 = CurrencyPackCells(row, "currency2"),
			hasUnlimitedFuel = Bool(row, "hasUnlimitedFuel"),
			discountPercent = Int(row, "discountPercent"),
			referenceCost = Float(Text(row, "referenceCost")),
			time = Int(row, "time")
		}).ToArray();
	}

	/// <summary>
	/// One row per level from 1: level and the total xp that reaches it.
	/// </summary>
	public void LoadLevelsFromRaw(string[][] data)
	{
		levelXps = Rows(data).OrderBy(row => Int(row, "level")).Select(row => Int(row, "xp")).ToArray();
	}

	public void LoadNames(string[][] data)
	{
		names = Rows(data).Select(row => Text(row, "name")).Where(name => name != null).ToList();
	}

	/// <summary>
	/// One row per tier: the DifficultyThresholdGroup times in seconds.
	/// </summary>
	public void LoadDifficulties(string[][] data)
	{
		difficulties = Rows(data).OrderBy(row => Int(row, "tier")).Select(row => new DifficultyThresholdGroup(
			Float(Text(row, "easyTime")), Float(Text(row, "challengingTime")), Float(Text(row, "hardTime")))).ToList();
	}

	public void LoadCredits(string[][] data)
	{
		credits = Rows(data).Select(row => Text(row, "line")).Where(line => line != null).ToList();
	}

	#endregion

	#region Sheet reading

	/// <summary>
	/// The rows after the header, each cell keyed by its column name.
	/// </summary>
	static List<Dictionary<string, string>> Rows(string[][] data)
	{
		string[] header = data[0].Select(cell => cell.Trim()).ToArray();
		return data.Skip(1).Select(cells =>
		{
			var row = new Dictionary<string, string>();
			for (int i = 0; i < header.Length && i < cells.Length; i++)
			{
				row[header[i]] = cells[i].Trim();
			}
			return row;
		}).ToList();
	}

	/// <summary>
	/// Null for an empty or missing cell.
	/// </summary>
	static string Text(Dictionary<string, string> row, string column)
	{
		string cell;
		return row.TryGetValue(column, out cell) && cell.Length > 0 ? cell : null;
	}

	static int Int(Dictionary<string, string> row, string column)
	{
		string cell = Text(row, column);
		return cell == null ? 0 : int.Parse(cell, CultureInfo.InvariantCulture);
	}

	static float Float(string cell)
	{
		return cell == null ? 0f : float.Parse(cell, CultureInfo.InvariantCulture);
	}

	static bool Bool(Dictionary<string, string> row, string column)
	{
		string cell = Text(row, column);
		return cell == "1" || string.Equals(cell, "true", StringComparison.OrdinalIgnoreCase);
	}

	static T EnumCell<T>(Dictionary<string, string> row, string column) where T : struct
	{
		return (T)System.Enum.Parse(typeof(T), Text(row, column), true);
	}

	/// <summary>
	/// The cells of column1, column2… up to the first empty one.
	/// </summary>
	static IEnumerable<string> Numbered(Dictionary<string, string> row, string column)
	{
		for (int i = 1; Text(row, column + i) != null; i++)
		{
			yield return Text(row, column + i);
		}
	}

	/// <summary>
	/// A cell of numbers separated by '.'; missing ones are 0.
	/// </summary>
	static int[] Ints(Dictionary<string, string> row, string column, int count)
	{
		string cell = Text(row, column);
		int[] values = new int[count];
		if (cell != null)
		{
			Helper.ParseStringToIntArray(cell, '.').Take(count).ToArray().CopyTo(values, 0);
		}
		return values;
	}

	/// <summary>
	/// cash.premium
	/// </summary>
	static Price PriceCell(Dictionary<string, string> row, string column)
	{
		int[] values = Ints(row, column, 2);
		return new Price(values[0], values[1]);
	}

	/// <summary>
	/// cash.premium.xp
	/// </summary>
	static Reward RewardCell(Dictionary<string, string> row, string column)
	{
		int[] values = Ints(row, column, 3);
		return new Reward(values[0], values[1], values[2]);
	}

	/// <summary>
	/// The seven levels, engine.turbo.intake.nitro.body.tires.gearbox.
	/// </summary>
	static UpgradeVals Upgrades(Dictionary<string, string> row, string column)
	{
		return new UpgradeVals(Ints(row, column, 7));
	}

	static StatGroup Stats(Dictionary<string, string> row)
	{
		return new StatGroup(Int(row, "power"), Int(row, "weight"), Int(row, "grip"), Int(row, "gearbox"),
			Int(row, "nitroTime"), Int(row, "nitroPower"));
	}

	/// <summary>
	/// The columns prefixPic, prefixType and prefixAmount; null without a picture.
	/// </summary>
	static StarterPackData.CurrencyPack CurrencyPackCells(Dictionary<string, string> row, string prefix)
	{
		if (Text(row, prefix + "Pic") == null)
		{
			return null;
		}
		return new StarterPackData.CurrencyPack
		{
			picId = Text(row, prefix + "Pic"),
			type = EnumCell<CurrencyType>(row, prefix + "Type"),
			amount = Int(row, prefix + "Amount")
		};
	}

	/// <summary>
	/// The columns every race sheet has: the opponent (opponent, car, color, decal, decalColor,
	/// upgrades), targetTime in milliseconds, distance, fuel and reward.
	/// </summary>
	static T ReadRace<T>(T race, Dictionary<string, string> row) where T : RaceData
	{
		race.opponent = new Opponent
		{
			name = Text(row, "opponent"),
			carParams = new CarParams
			{
				id = Text(row, "car"),
				colorId = Int(row, "color"),
				decalId = Text(row, "decal"),
				decalColorId = Int(row, "decalColor"),
				upgradeLevels = Upgrades(row, "upgrades")
			}
		};
		race.targetTime = Int(row, "targetTime");
		race.distance = EnumCell<RaceDistance>(row, "distance");
		race.fuelCost = Int(row, "fuel");
		race.winReward = RewardCell(row, "reward");
		return race;
	}

	static void SetMapInfo<T>(RaceGroup<T> group, Dictionary<string, string> row) where T : RaceData
	{
		group.mapPosition = new Vector2(Float(Text(row, "x")), Float(Text(row, "y")));
		group.mapPicId = Text(row, "mapPicId");
	}

	static IEnumerable<IGrouping<int, Dictionary<string, string>>> ByTier(string[][] data)
	{
		return Rows(data).GroupBy(row => Int(row, "tier"));
	}

	/// <summary>
	/// The rows of each car of the sheet (column car) that is in cars.
	/// </summary>
	IEnumerable<IGrouping<CarData, Dictionary<string, string>>> ByCar(string[][] data)
	{
		return Rows(data).Select(row => new { car = FindCar(row), row }).Where(x => x.car != null).GroupBy(x => x.car, x => x.row);
	}

	/// <summary>
	/// The car named in the row's car column; a warning and null when it is not in cars.
	/// </summary>
	CarData FindCar(Dictionary<string, string> row)
	{
		CarData car = GetCar(Text(row, "car"));
		if (car == null)
		{
			Debug.LogWarning("GameData: no car " + Text(row, "car"));
		}
		return car;
	}

	void SetupTiers()
	{
		for (int i = 0; i < raceTiers.Count; i++)
		{
			raceTiers[i].Setup(i + 1);
		}
	}

	RaceTier GetOrAddTier(int tier)
	{
		while (raceTiers.Count < tier)
		{
			raceTiers.Add(new RaceTier());
		}
		return raceTiers[tier - 1];
	}

	#endregion
}
