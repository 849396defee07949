/*
 * Holds one shared System.Random behind the lazily created Current instance, so callers draw from
 * a single sequence. It starts from seed 0, which repeats the same numbers on every run until Fill
 * replaces it with a generator for the given seed.
 */
using System;
using UnityEngine;

namespace Dordaria.Core
{
    public class Rand
    {
        System.Random r = new System.Random(0);
        static Rand random;
        public static Rand Current
        {
            get
            {
                if (random==null)
                {
                    random = new Rand();
                    CustomPrint.Q.print("new rand");
                }
                return random;
            }
        }
        public int Next()
        {
            return r.Next();
        }
        public int Next99()
        {
            // Next is never negative, so the remainder lies in 0..99; for example 12345 gives 45.
            return r.Next() % 100;
        }
        public void Fill(int seed)
        {
            CustomPrint.Q.print("随机数列填充 种子=" + seed, CustomPrint.Q.PrintType.blue);
            r=new System.Random(seed);
        }
        public void SetSeed(int seed)
        {
        }
    }
}
