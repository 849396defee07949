/*
 * Holds two public integers x and y, both set by the constructor.
 */
using UnityEngine;

namespace Dordaria.Core
{
    public class TempIntPair
    {
        public int x;
        public int y;
        
        public TempIntPair(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
