/*
 * Rank record for a racer; racers sort by round, highest first, and then by distance.
 */
using System;
[Serializable]
public class PlayerRankInfo : IComparable
{
    public int playerId;
    public int currentRound;
    public int checkPointCount;
    public float dis;
    public PlayerRankInfo()
    {
        this.playerId = 0;
        this.currentRound = 0;
        this.checkPointCount = 0;
        this.dis = 0;
    }

    /// <summary>
    /// A higher currentRound sorts first because its comparison is negated. Equal rounds sort by
    /// dis ascending, so dis 10 comes before dis 40. playerId and checkPointCount play no part in
    /// the order.
    /// </summary>
    public int CompareTo(object other)
    {

        PlayerRankInfo rankInfo = other as PlayerRankInfo;
        int result = -this.currentRound.CompareTo(rankInfo.currentRound);
        if (result == 0)
            result = this.dis.CompareTo(rankInfo.dis);
        return result;
    }
}
