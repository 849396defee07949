/*
 * Plain data holders with public fields and no methods, so nothing checks their values; an unset
 * field stays null, 0 or false.
 */
using System.Collections.Generic;

namespace Dordaria.Struct
{
    /// <summary>
    /// Easy is 0, so it is the value of an unset Difficulty.
    /// </summary>
    public enum Difficulty { Easy, Normal, Hard, Lunatic }

    /// <summary>The player's account as the server sends it.</summary>
    public class PlayerMainInfo
    {
        public string user_id, password, name, salt, chapter;
        public int gold, win_streak, rank, pk_user, dust;
        public bool isinbattle;
    }

    public class PlayerUnlockInfo
    {
        public List<string> unlocked;
    }

    public class UnlockAnswer
    {
        public List<string> chapters;
        public bool success;
    }
}
