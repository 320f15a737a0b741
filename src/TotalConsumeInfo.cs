using System.Collections.Generic;

// The spending tiers from the game server and the seconds left in the activity.
public class TotalConsumeInfo
{
    public bool result;
    public long remain_dt;
    public List<TotalConsumeItem> items;

    public TotalConsumeInfo(bool result, long remain_dt)
    {
        this.result = result;
        this.remain_dt = remain_dt;
    }
}

// A tier: the coins to spend, its status (2 claimed, 1 claimable, else not reached) and bonus.
public class TotalConsumeItem
{
    public int consume_count;
    public int status;
    public List<FirstPurchaseData> bonus;

    public TotalConsumeItem(int consume_count, int status)
    {
        this.consume_count = consume_count;
        this.status = status;
    }
}

// A bonus entry: its type ("orb" for orbs, else an item), name and count.
public class FirstPurchaseData
{
    public const string ORB = "orb";
    public string type;
    public string name;
    public int count;
}
