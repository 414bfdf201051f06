/*
 * Holds one car's base stats, prices and per-level upgrade tables as serializable data. Each
 * effective stat is the base value plus the table entry for a clamped upgrade level. Engine and
 * transmission both feed speed and acceleration, reading one shared table at two offsets.
 * Suspension and nitro each read their own table at a single offset. Upgrade time, price type and
 * price read a flat table indexed by type and level.
 */
using UnityEngine;

[System.Serializable]
public class DataCar
{
    public int index;

    public string carCode;

    public string carName;

    public string carLevel;

    public int carLevelInt;

    public int buyType;

    public int buyPrice;

    public bool isSpecialOffer;

    public int specialOfferPrice;

    public int topSpeed;

    public float driftNitroRatio;

    public float maxAcceleration;

    public float nitroAcceleration;

    public float brakeAcceleration;

    public float driftAcceleration;

    public float maxSteerAngle;

    public float maxAccelTime;

    public int[] colorIndex = new int[Var.MAX_COLOR_INDEX_COUNT];

    public int controlScore;

    public int initScore;

    public int maxScore;

    public float offsetY;

    public float offsetZ;

    public float cameraOffset;

    public bool needDownload;

    public int[] upgradePart;

    public int[] upgradePriceType;

    public int[] upgradePrice;

    public int[] upgradeTime;

    /// <summary>
    /// Each upgrade array is read at clamped levels up to Var.MAX_UPGRADE_LEVEL, and the
    /// engine/transmission arrays also at Var.TRANSMISSION_BASE plus that level, so they must be
    /// long enough for both ranges.
    /// </summary>
    public int[] upgradeTopSpeed;

    public float[] upgradeMaxAcceleration;

    public float[] upgradeNitroAcceleration;

    public float[] upgradeBrakeAcceleration;

    public float[] upgradeDriftAcceleration;

    public float[] upgradeMaxSteerAngle;

    public float[] upgradeMaxAccelTime;

    public int[] scoreControl;

    public int[] scoreTotal;

    public Color color;

    //----------------------------------------------------

    public int GetTopSpeed(int engineLevel, int transmissionLevel)
    {
        // Clamping makes a negative level read slot 0 and a level above Var.MAX_UPGRADE_LEVEL read
        // the top slot, instead of throwing. With topSpeed 200, upgradeTopSpeed[2] = 5 and
        // upgradeTopSpeed[TRANSMISSION_BASE + 1] = 3, engine 2 with transmission 1 gives 208.
        engineLevel = Mathf.Clamp(engineLevel, 0, Var.MAX_UPGRADE_LEVEL);
        transmissionLevel = Mathf.Clamp(transmissionLevel, 0, Var.MAX_UPGRADE_LEVEL);
        return this.topSpeed + (this.upgradeTopSpeed[engineLevel] + this.upgradeTopSpeed[Var.TRANSMISSION_BASE + transmissionLevel]);
    }

    public float GetMaxAcceleration(int engineLevel, int transmissionLevel)
    {
        engineLevel = Mathf.Clamp(engineLevel, 0, Var.MAX_UPGRADE_LEVEL);
        transmissionLevel = Mathf.Clamp(transmissionLevel, 0, Var.MAX_UPGRADE_LEVEL);
        return this.maxAcceleration + this.upgradeMaxAcceleration[engineLevel] + this.upgradeMaxAcceleration[Var.TRANSMISSION_BASE + transmissionLevel];
    }

    public float GetMaxAccelTime(int engineLevel, int transmissionLevel)
    {
        engineLevel = Mathf.Clamp(engineLevel, 0, Var.MAX_UPGRADE_LEVEL);
        transmissionLevel = Mathf.Clamp(transmissionLevel, 0, Var.MAX_UPGRADE_LEVEL);
        // Upgrades are subtracted here, so higher levels shorten the time. A base of 4.0 with
        // engine and transmission entries of 0.3 and 0.2 gives 3.5.
        return this.maxAccelTime - this.upgradeMaxAccelTime[engineLevel] - this.upgradeMaxAccelTime[Var.TRANSMISSION_BASE + transmissionLevel];
    }

    public float GetNitroAcceleration(int nitroLevel)
    {
        nitroLevel = Mathf.Clamp(nitroLevel, 0, Var.MAX_UPGRADE_LEVEL);
        return this.nitroAcceleration + this.upgradeNitroAcceleration[nitroLevel];
    }

    public float GetControlScore(int controlLevel)
    {
        controlLevel = Mathf.Clamp(controlLevel, 0, Var.MAX_UPGRADE_LEVEL);

        // Adds an int table entry to an int base and returns the sum widened to float.
        return this.controlScore + this.scoreControl[controlLevel];
    }

    public float GetBrakeAcceleration(int suspensionLevel)
    {
        suspensionLevel = Mathf.Clamp(suspensionLevel, 0, Var.MAX_UPGRADE_LEVEL);
        return this.brakeAcceleration + this.upgradeBrakeAcceleration[suspensionLevel];
    }

    public float GetDriftAcceleration(int suspensionLevel)
    {
        suspensionLevel = Mathf.Clamp(suspensionLevel, 0, Var.MAX_UPGRADE_LEVEL);
        return this.driftAcceleration + this.upgradeDriftAcceleration[suspensionLevel];
    }

    public float GetMaxSteerAngle(int suspensionLevel)
    {
        suspensionLevel = Mathf.Clamp(suspensionLevel, 0, Var.MAX_UPGRADE_LEVEL);
        return this.maxSteerAngle + this.upgradeMaxSteerAngle[suspensionLevel];
    }

    public int GetUpgradeTime(int type, int currentLevel)
    {
        // This is a flat table with six slots per type and no clamping. Type 2 at level 3 reads
        // index 15, and a level of 6 or more lands in the next type's slots.
        return this.upgradeTime[(type * 6) + currentLevel];
    }

    public int GetUpgradePriceType(int type, int currentLevel)
    {
        return this.upgradePriceType[(type * 6) + currentLevel];
    }

    public int GetUpgradePrice(int type, int currentLevel)
    {
        return this.upgradePrice[(type * 6) + currentLevel];
    }
}
