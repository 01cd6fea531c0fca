/*
 * Holds the game's balance tables and the formulas for upgrade effect, upgrade price, swap price,
 * total torque multiplier and visual tuning price. Init must run before any Calculate method,
 * because the arrays stay null until it fills them. The three upgrade formulas share one
 * denominator: the six UpgradesK weights sum to 1.0, and adding each weight times 1.1 gives 2.1.
 * So an upgrade's share is its weight, scaled by its level factor, over 2.1.
 */
using System.Linq;
using UnityEngine;

public static class BalanceDB
{
    /// <summary>
    /// Each engine swap adds 30% to upgrade prices.
    /// </summary>
    public static float INCREASE_PU_PRICE_BY_SWAP_K = 0.3f;
    /// <summary>
    /// Multiplier for an upgrade's second level: the first level counts its weight once, the second
    /// counts it times 1.1.
    /// </summary>
    public static float REDUCE_PU_VALUE_BY_UPGRADE_LEVEL = 1.1f;
    /// <summary>
    /// Ten entries, read at index _car_level - 1 and clamped to 9, so car levels above 10 reuse the
    /// last price.
    /// </summary>
    public static int[] PowerUnitPriceByCarLevel;
    /// <summary>
    /// Twelve reward values, filled by Init.
    /// </summary>
    public static int[] RaceRewardsByCarLevel;
    /// <summary>
    /// Six weights, one per upgrade slot, summing to 1.0; each loop below assumes exactly six slots
    /// and six-element level arrays.
    /// </summary>
    public static float[] UpgradesK;

    public static void Init()
    {
        UpgradesK = new float[]{0.25f,0.2f,0.15f,0.2f,0.1f,0.1f};
        
        PowerUnitPriceByCarLevel = new int[] { 200, 300, 400, 500, 600, 700, 800, 900, 1000, 1100 };
        RaceRewardsByCarLevel = new int[] { 2500, 4150, 5625, 7000, 8300, 9600, 11000, 12200, 13500, 14700, 15900, 17500 };
    }

    public static float[] CalculateUpgradesDiff(int _swap_count, int[] _upgrades_level, float _base_power, float _correction_k)
    {
        float[] result = new float[6];
        float summ = 0;
        for (int i = 0; i < 6; i++)
        {
            summ += UpgradesK[i] + UpgradesK[i] * BalanceDB.REDUCE_PU_VALUE_BY_UPGRADE_LEVEL;
        }
        for (int i = 0; i < 6; i++)
        {
            // Levels are capped at 1, so any level of 1 or more gets the 1.1 factor. For example,
            // slot 0 at level 0 gives 0.25 * 100 / 2.1 ≈ 11.9, times _correction_k.
            int level = Mathf.Min(_upgrades_level[i], 1);
            // На каждую следующую прокачку мощность становится на 10% сильнее
            float level_k = 1;
            if (level == 1)
            {
                level_k = BalanceDB.REDUCE_PU_VALUE_BY_UPGRADE_LEVEL;
            }
            result[i] = (UpgradesK[i] * level_k * 100 / summ) * _correction_k;
        }
        return result;
    }

    public static float[] CalculatePricesForUpgrade(int _car_level, int _swap_count, int[] _upgrades_level)
    {
        float summ = 0;
        for (int i = 0; i < 6; i++)
        {
            summ += UpgradesK[i] + UpgradesK[i] * BalanceDB.REDUCE_PU_VALUE_BY_UPGRADE_LEVEL;
        }

        float[] result = new float[6];
        for (int i = 0; i < 6; i++)
        {
            // Unlike CalculateUpgradesDiff, the level is not capped, so only a level of exactly 1
            // gets the 1.1 factor.
            int level = _upgrades_level[i];
            float level_k = 1;
            if (level == 1)
            {
                level_k = BalanceDB.REDUCE_PU_VALUE_BY_UPGRADE_LEVEL;
            }
            // _car_level must be at least 1 for the index to be valid. Example: car level 1, no
            // swaps, slot 0 at level 0 gives 0.25 * 100 / 2.1 * 200 / 1000 ≈ 2.38. One swap
            // multiplies that by 1.3, giving about 3.10.
            result[i] = (UpgradesK[i] * level_k * 100 / summ) * BalanceDB.PowerUnitPriceByCarLevel[Mathf.Min(_car_level - 1, 9)] * (1 + _swap_count * INCREASE_PU_PRICE_BY_SWAP_K) / 1000;
        }

        return result;
    }

    public static float CalculatePriceForSwap(int _car_level)
    {
        // Five times the power unit price, scaled down by 1000; car level 1 gives 200 * 5 / 1000 =
        // 1.0.
        float pricePU = BalanceDB.PowerUnitPriceByCarLevel[Mathf.Min(_car_level - 1, 9)] * 5;
        return pricePU / 1000;
    }

    public static float CalculateTotalTorqueK(int _swap_count, int[] _upgrades_level)
    {
        float torqueK = 0;
        // The loop covers every past swap plus the current engine, so it makes _swap_count + 1
        // passes.
        ++_swap_count;

        float summ = 0;

        for (int i = 0; i < 6; i++)
        {
            summ += UpgradesK[i] + UpgradesK[i] * BalanceDB.REDUCE_PU_VALUE_BY_UPGRADE_LEVEL;
        }

        for (int i = 0; i < _swap_count; i++)
        {
            // Первые уровни прокачки на пере, влияют меньше (давали игроку большую мощность на старте)
            float count_upgrade_torque = 0;
            for (int j = 0; j < 6; j++)
            {

                // Levels above 2 count as 2; a level of 1 adds the weight once, and a level of 2
                // adds weight + weight * 1.1.
                int up_level = Mathf.Min(_upgrades_level[j], 2);

                // На последней перекидке игрок получает все прокачки на полную и сколько бы на перекидках не качался, ему все будет равно.
                if(i < _swap_count-1)
                {
                    up_level = 2;
                }

                for (int count = 0; count < up_level; count++)
                {
                   count_upgrade_torque += (UpgradesK[j] * ((count == 0 ? 1 : BalanceDB.REDUCE_PU_VALUE_BY_UPGRADE_LEVEL)));
                }
                
            }

            // Each full pass adds 2.1, which is 1.0 after dividing by summ. One swap with all
            // current slots at level 1 gives (2.1 + 1.0) / 2.1 ≈ 1.48.
            torqueK += count_upgrade_torque;
        }
        
        return torqueK / summ;
    }

    public static float CalculatePriceForVisualTuning(float _car_price, VisTunSectionE _section, int _set = 0)
    {
        float price_percent = 0;

        switch (_section)
        {
            case VisTunSectionE.BodyKits:

                /// <summary>
                /// 1 - "00019",//"Set 1 - Green" - 0,15
                /// 2 - "00020",//"Set 2 - Champ" - 0,30
                /// 3 - "00021",//"Set 3 - Red" - 0,45
                /// </summary>
                price_percent = 0.15f * (float)_set;

                break;
            case VisTunSectionE.Disks:

                /// <summary>
                /// 1 - "00012",//"Set 1 - Club"  // 0,05 
                /// 2 - "00013",//"Set 2 - Magnesion"  // 0,09
                /// 3 - "00014",//"Set 3 - Forged"  // 0,13
                /// 4 - "00015",//"Set 4 - Luxor"  // 0,17
                /// 5 - "00016",//"Set 5 - Turbine"  // 0,21
                /// 6 - "00017",//"Set 6 - Warrior" // 0,25
                /// 7 - "00018"//"Set 7 - Vintage"  // 0,29
                /// </summary>
                price_percent = 0.05f + (float)(_set-1) * 0.04f;

                break;
            case VisTunSectionE.Neon:

                /// <summary>
                /// 1 - "00010",//"Set 1 - Cold" // 0.10
                /// 2 - "00011"//"Set 2 - Hot"  // 0.15
                /// </summary>
                if (_set == 1)
                {
                    price_percent = 0.10f;
                }
                else if (_set == 2)
                {
                    price_percent = 0.15f;
                }

                break;
            case VisTunSectionE.Paint:

                /// <summary>
                /// 0 - "00005"// Paint // 0.01
                /// </summary>
                price_percent = 0.01f;
                
                break;
            case VisTunSectionE.Spoilers:

                /// <summary>
                /// 1 - "00023",//"Set 1 - Stock"  // 0.10
                /// 2 - "00024",//"Set 2 - Sport"  // 0.15
                /// 3 - "00025"//"Set 3 - Brutal" // 0.20
                /// </summary>
                price_percent = 0.1f + (float)(_set - 1) * 0.05f;

                break;
            case VisTunSectionE.Suspension:

                /// <summary>
                /// 0 - "00026"//"Suspension"
                /// </summary>
                price_percent = 0.05f;
                
                break;
        }


        // Sets outside a section's cases, such as Neon set 3 or BodyKits set 0, and sections not
        // in the switch, all return 0.
        if (price_percent == 0)
            return 0;

        var result = price_percent * _car_price;

        // Any nonzero tuning price is raised to at least 0.001.
        if (result < 0.001f)
            result = 0.001f;

        return result;
    }
}
