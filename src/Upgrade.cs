/*
 * An upgrade is a level index into two parallel lists, Values and Prices. The current value is
 * Values[level] times Multiplicator, which boosters raise and reset. Prices[level + 1] is the cost
 * of the next level, and Prices[0] is never charged. Each subclass reads its starting level from
 * UserProgress.Instance and fills Values. It then seeds opening prices and extends them
 * geometrically, with a multiplier that decays toward a floor, until Prices has as many entries as
 * Values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class Upgrade
{
    public int CurrentLevel;
    public string Name;
    public List<float> Prices = new List<float>();
    public List<float> Values = new List<float>();
    public float Multiplicator = 1f;

    public float getNextLevelPrice()
    {
        if (isLastLevel())
        {
            // A return of -1 marks "no next level". Callers must check isLastLevel before
            // comparing this price with money.
            return -1f;
        }
        return Prices[CurrentLevel + 1];
    }

    public string getNextLevelPriceString()
    {
        return Utils.getMoneyStringShort(getNextLevelPrice());
    }

    public float getCurrentValue()
    {
        // CurrentLevel must index into Values. levelUp stops at Prices.Count - 1, and in every
        // subclass here that equals Values.Count - 1.
        return Values[CurrentLevel] * this.Multiplicator;
    }

    public virtual string getCurrentValueString()
    {
        return string.Format("{0}", getCurrentValue());
    }

    public void levelUp()
    {
        if (!isLastLevel())
        {
            CurrentLevel++;
        }
    }

    public void reset()
    {
        CurrentLevel = 0;
    }

    public void setCurrentValue(float value)
    {
        // Matches against raw Values, without the Multiplicator, within 0.001. If several levels
        // match, the last one wins. If none match, the level is unchanged.
        for (int i = 0; i < Values.Count; i++)
        {
            if (Mathf.Abs(Values[i] - value) < 0.001)
            {
                CurrentLevel = i;
            }
        }
    }

    public bool isLastLevel()
    {
        // With 50 prices, level 49 is the last.
        return CurrentLevel >= Prices.Count - 1;
    }
}

public class PensUpgrade : Upgrade
{
    public PensUpgrade()
    {
        CurrentLevel = UserProgress.Instance.PenLevel;
        Name = "Pens";

        for (int i = 1; i <= 50; ++i)
        {
            Values.Add(i);
        }

        Prices.Add(0);
        Prices.Add(100);
        Prices.Add(725);
        Prices.Add(1670);
        Prices.Add(5310);
        Prices.Add(18600);
        Prices.Add(66000);
        Prices.Add(230000);
        Prices.Add(787000);
        Prices.Add(2650000);

        // Extends the prices from the seeded 2650000. Level 10 costs 2650000 × 3.2 = 8480000, and
        // the multiplier drops to 3.04. After five decays the multiplier would fall below 2.5, so
        // it stays at that floor.
        float mul = 3.2f;
        float min = 2.5f;
        float decay = 0.95f;

        while (Prices.Count < Values.Count)
        {
            Prices.Add(Prices[Prices.Count - 1] * mul);
            mul = Math.Max(min, mul * decay);
        }
    }
}

public class SpeedUpgrade : Upgrade
{
    public SpeedUpgrade()
    {
        CurrentLevel = UserProgress.Instance.SpeedLevel;
        Name = "Speed";

        for (int i = 1; i <= 50; ++i)
        {
            Values.Add(i);
        }

        Prices.Add(0);
        Prices.Add(200);
        Prices.Add(300);
        Prices.Add(640);
        Prices.Add(1640);
        Prices.Add(6640);
        Prices.Add(31600);
        Prices.Add(156000);

        // The multiplier runs 2.5, 2.25, 2.025, 1.8225, then is clamped at 1.7 from then on.
        float mul = 2.5f;
        float min = 1.7f;
        float decay = 0.9f;

        while (Prices.Count < Values.Count)
        {
            Prices.Add(Prices[Prices.Count - 1] * mul);
            mul = Math.Max(min, mul * decay);
        }
    }
}

public class WidthUpgrade : Upgrade
{
    public WidthUpgrade()
    {
        CurrentLevel = UserProgress.Instance.WidthLevel;
        Name = "Width";

        // Builds 21 values from 0.5 to 2.5 in steps of 0.1. The steps are float sums, which the
        // 0.001 tolerance in setCurrentValue allows for.
        for (int i = 0; i <= 20; ++i)
        {
            Values.Add(0.5f + i * 0.1f);
        }

        Prices.Add(0);
        Prices.Add(810);
        Prices.Add(4590);
        Prices.Add(31000);

        float mul = 3.5f;
        float min = 1.5f;
        // With decay at 1 the multiplier stays 3.5 for every generated price, so the floor never
        // applies.
        float decay = 1f;

        while (Prices.Count < Values.Count)
        {
            Prices.Add(Prices[Prices.Count - 1] * mul);
            mul = Math.Max(min, mul * decay);
        }
    }

    /// <summary>
    /// Halves the multiplied value, so level 0 gives 0.25.
    /// </summary>
    public float getRealValue()
    {
        return getCurrentValue() * 0.5f;
    }
}

public class RewardUpgrade : Upgrade
{
    public RewardUpgrade()
    {
        CurrentLevel = UserProgress.Instance.RewardLevel;
        Name = "Reward";

        for (int i = 1; i <= 100; ++i)
        {
            Values.Add(i);
        }

        Prices.Add(0);
        Prices.Add(400);
        Prices.Add(500);
        Prices.Add(1060);
        Prices.Add(2070);
        Prices.Add(3840);
        Prices.Add(6880);
        Prices.Add(12000);
        Prices.Add(20500);
        Prices.Add(34600);
        Prices.Add(57700);
        Prices.Add(95100);
        Prices.Add(155000);
        Prices.Add(253000);
        Prices.Add(408000);
        Prices.Add(656000);
        Prices.Add(1050000);
        Prices.Add(1670000);

        float mul = 1.6f;
        float min = 1.5f;
        float decay = 0.99f;

        while (Prices.Count < Values.Count)
        {
            Prices.Add(Prices[Prices.Count - 1] * mul);
            mul = Math.Max(min, mul * decay);
        }
    }
}

public class SellUpgrade : Upgrade
{
    public SellUpgrade()
    {
        CurrentLevel = UserProgress.Instance.SellLevel;
        Name = "Sell";

        for (int i = 1; i <= 10; ++i)
        {
            Values.Add(i);
        }

        // Each step loop runs 11 times because of the inclusive bound. Values go 1–10, then +5 up
        // to 65, +10 up to 175, +15 up to 340, and +20 up to 1360. That makes 94 levels.
        for (int i = 0; i <= 10; ++i)
        {
            Values.Add(Values[Values.Count - 1] + 5);
        }

        for (int i = 0; i <= 10; ++i)
        {
            Values.Add(Values[Values.Count - 1] + 10);
        }

        for (int i = 0; i <= 10; ++i)
        {
            Values.Add(Values[Values.Count - 1] + 15);
        }

        for (int i = 0; i <= 50; ++i)
        {
            Values.Add(Values[Values.Count - 1] + 20);
        }

        Prices.Add(0);
        Prices.Add(10000);


        float mul = 2f;
        float min = 1.5f;
        float decay = 0.95f;

        while (Prices.Count < Values.Count)
        {
            Prices.Add(Prices[Prices.Count - 1] * mul);
            mul = Math.Max(min, mul * decay);
        }
    }
}
