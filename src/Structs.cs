/*
 * Defines small value types for car configuration. StatGroup bundles six integer stats and
 * supports field-wise addition and integer scaling, so stat bonuses can be combined and
 * multiplied. UpgradeVals stores seven upgrade levels, which can be read and written by
 * UpgradeType through an indexer that dispatches to private switch helpers. Both serialize their
 * fields as XML attributes, and Structs holds only a shared separator constant.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.ComponentModel;

public class Structs
{
    //This is the delimeter for serializaion of make of cars
    public const char SaveSeparator = '.';
}

/// <summary>
/// Used for setting up cars
/// </summary>
[Serializable]
public struct StatGroup
{
    /// <summary>
    /// With DefaultValue(0), XmlSerializer omits an attribute whose value is 0, and a missing
    /// attribute leaves the field at 0 when read back.
    /// </summary>
    [XmlAttribute("power"), DefaultValue(0)]
    public int power;

    [XmlAttribute("weight"), DefaultValue(0)]
    public int weight;

    [XmlAttribute("grip"), DefaultValue(0)]
    public int grip;

    [XmlAttribute("gearbox"), DefaultValue(0)]
    public int gearbox;

    [XmlAttribute("nitroTime"), DefaultValue(0)]
    public int nitroTime;

    [XmlAttribute("nitroPower"), DefaultValue(0)]
    public int nitroPower;

    public StatGroup(int power, int weight, int grip, int gearbox, 
        int nitroTime, int nitroPower)
    {
        this.power = power;
        this.weight = weight;
        this.grip = grip;
        this.gearbox = gearbox;
        this.nitroTime = nitroTime;
        this.nitroPower = nitroPower;
    }

    public int Power
    {
        get { return this.power; }
    }

    /// <summary>
    /// These private getters sit alongside the public fields and are used by the operators; only
    /// Power is public.
    /// </summary>
    private int Weight
    {
        get { return this.weight; }
    }

    private int Grip
    {
        get { return this.grip; }
    }

    private int Gearbox
    {
        get { return this.gearbox; }
    }

    private int NitroTime
    {
        get { return this.nitroTime; }
    }

    private int NitroPower
    {
        get { return this.nitroPower; }
    }

    public override string ToString()
    {
        return string.Format("[StatGroup: power={0}, weight={1}, grip={2}, gearbox={3}, nitroTime={4}, nitroPower={5}]", power, weight, grip, gearbox, nitroTime, nitroPower);
    }

    /// <summary>
    /// Adds each pair of stats independently; for example, power 100 + 20 gives 120 and weight 900
    /// + (-50) gives 850. Integer addition is unchecked by default, so overflow wraps instead of
    /// throwing.
    /// </summary>
    public static StatGroup operator +(StatGroup stat1, StatGroup stat2)
    {
        return new StatGroup(stat1.Power + stat2.Power, stat1.Weight + stat2.Weight, stat1.Grip + stat2.Grip,
            stat1.Gearbox + stat2.Gearbox, stat1.NitroTime + stat2.NitroTime, stat1.NitroPower + stat2.NitroPower);
    }

    /// <summary>
    /// Scales every stat by the same integer, so grip 3 times 4 gives grip 12. Only the stat-first
    /// operand order is defined.
    /// </summary>
    public static StatGroup operator *(StatGroup stat, int number)
    {
        return new StatGroup(stat.Power * number, stat.Weight * number, stat.Grip * number, stat.Gearbox * number, stat.NitroTime * number, stat.NitroPower * number);
    }
}

[Serializable]
public struct UpgradeVals
{
    /// <summary>
    /// Range here is Unity's inspector attribute. It does not clamp values set from code or read
    /// from XML, and this struct does not enforce the 0 to 5 limit anywhere.
    /// </summary>
    [XmlAttribute("engine"), Range(0, 5)]
    public int engine;

    [XmlAttribute("turbo"), Range(0, 5)]
    public int turbo;

    [XmlAttribute("intake"), Range(0, 5)]
    public int intake;

    [XmlAttribute("nitro"), Range(0, 5)]
    public int nitro;

    [XmlAttribute("body"), Range(0, 5)]
    public int body;

    [XmlAttribute("tires"), Range(0, 5)]
    public int tires;

    [XmlAttribute("gearbox"), Range(0, 5)]
    public int gearbox;

    /// <summary>
    /// Sets all seven levels to 5, so GetTotal on the result gives 35.
    /// </summary>
    public static UpgradeVals GetMax()
    {
        return new UpgradeVals(5, 5, 5, 5, 5, 5, 5);
    }

    public UpgradeVals(int engine, int turbo, int intake, int nitro, 
        int body, int tires, int gearbox)
    {
        this.engine = engine;
        this.turbo = turbo;
        this.intake = intake;
        this.nitro = nitro;
        this.body = body;
        this.tires = tires;
        this.gearbox = gearbox;
    }

    /// <summary>
    /// Reads indices 0 to 6 in the order engine, turbo, intake, nitro, body, tires, gearbox. A
    /// shorter array throws IndexOutOfRangeException, and extra entries are ignored.
    /// </summary>
    public UpgradeVals(int[] vals)
    {
        this.engine = vals[0];
        this.turbo = vals[1];
        this.intake = vals[2];
        this.nitro = vals[3];
        this.body = vals[4];
        this.tires = vals[5];
        this.gearbox = vals[6];
    }

    /// <summary>
    /// Lets callers loop over UpgradeType instead of naming fields. Both get and set throw
    /// ArgumentOutOfRangeException for a value outside the seven handled cases.
    /// </summary>
    public int this[UpgradeType upgradeType]
    {
        get { return GetVal(upgradeType); }
        set { SetVal(upgradeType, value); }
    }

    /// <summary>
    /// Sums all seven levels; for example, levels 2, 1, 0, 3, 0, 1, 0 give a total of 7.
    /// </summary>
    public int GetTotal()
    {
        return engine + turbo + intake + nitro + body + tires + gearbox;
    }

    private int Engine
    {
        get { return this.engine; }
    }

    private int Turbo
    {
        get { return this.turbo; }
    }

    private int Intake
    {
        get { return this.intake; }
    }

    private int Nitro
    {
        get { return this.nitro; }
    }

    private int Body
    {
        get { return this.body; }
    }

    private int Tires
    {
        get { return this.tires; }
    }

    private int Gearbox
    {
        get { return this.gearbox; }
    }

    #region Private implementation

    int GetVal(UpgradeType upgradeType)
    {
        switch (upgradeType)
        {
            case UpgradeType.Engine:
                return engine;
            case UpgradeType.Turbo:
                return turbo;
            case UpgradeType.Intake:
                return intake;
            case UpgradeType.Nitro:
                return nitro;
            case UpgradeType.Body:
                return body;
            case UpgradeType.Tires:
                return tires;
            case UpgradeType.Gearbox:
                return gearbox;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    void SetVal(UpgradeType upgradeType, int level)
    {
        switch (upgradeType)
        {
            case UpgradeType.Engine:
                engine = level;
                break;
            case UpgradeType.Turbo:
                turbo = level;
                break;
            case UpgradeType.Intake:
                intake = level;
                break;
            case UpgradeType.Nitro:
                nitro = level;
                break;
            case UpgradeType.Body:
                body = level;
                break;
            case UpgradeType.Tires:
                tires = level;
                break;
            case UpgradeType.Gearbox:
                gearbox = level;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    #endregion

    public override string ToString()
    {
        return string.Format("[UpgradeVals: engine={0}, turbo={1}, intake={2}, nitro={3}, body={4}, tires={5}, gearbox={6}]", engine, turbo, intake, nitro, body, tires, gearbox);
    }
}
