/*
 * Runs timed effects off a countdown in seconds. Start sets it to 60. Each Update while time
 * remains calls Apply and subtracts the frame's Time.deltaTime; on the frame it reaches zero it
 * clamps to 0 and calls Stop. MoneyBooster and SpeedBooster set the reward or speed Multiplicator
 * on Upgrades.Instance to 2 while running and back to 1 on Stop. The countdown only moves while
 * some caller runs Update every frame.
 */
using UnityEngine;

public class Booster
{
    protected float SecondsToBeActive = 0.0f;

    public virtual void Start()
    {
        SecondsToBeActive = 60.0f;
    }

    public virtual void Update()
    {
        if (IsActive())
        {
            Apply();
            float seconds = this.SecondsToBeActive - Time.deltaTime;
            if (seconds <= 0.0f)
            {
                seconds = 0.0f;
                Stop();
            }
            this.SecondsToBeActive = seconds;
        }
    }

    public virtual void Apply()
    {
    }

    public virtual void Stop()
    {
    }

    public virtual bool IsActive()
    {
        return this.SecondsToBeActive > 0.0f;
    }

    public virtual string GetTimerString()
    {
        // The int cast binds before the division. So 125.7 seconds gives 125 / 60 = 2 minutes and
        // 125 - 120 = 5 seconds, shown as "02:05".
        int minutes = (int)this.SecondsToBeActive / 60;
        int seconds = (int)this.SecondsToBeActive - minutes * 60;

        return string.Format("{0:00}:{1:00}", minutes, seconds);
    }
}

public class MoneyBooster : Booster
{
    public override void Start()
    {
        SecondsToBeActive = 60.0f;
    }

    public override void Apply()
    {
        Upgrades.Instance.Reward.Multiplicator = 2.0f;
    }

    public override void Stop()
    {
        Upgrades.Instance.Reward.Multiplicator = 1.0f;
    }

}

public class SpeedBooster : Booster
{
    public override void Start()
    {
        SecondsToBeActive = 60.0f;
    }

    public override void Apply()
    {
        Upgrades.Instance.Speed.Multiplicator = 2.0f;
    }

    public override void Stop()
    {
        Upgrades.Instance.Speed.Multiplicator = 1.0f;
    }

}
