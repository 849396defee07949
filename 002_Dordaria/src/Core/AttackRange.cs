/*
 * Holds a piece's attack pattern as groups of (x, y) offsets and keeps it mirrored into the
 * piece's Attack_Range_Json string. The groups are parsed lazily from that string on the first
 * read through AttackRangeL, and each editing method (Add, Clear, ShortCut) rewrites the string
 * through UpdateJson so the list and the JSON stay in step. Area presets give every cell its own
 * group, while line presets put several cells in one group, ordered from nearest to farthest.
 * maxRange is kept beside the groups as a separate size value, set by the constructor, the
 * inspector or a preset.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dordaria.Core
{
    [Serializable]
    [HideInInspector]
    public class AttackRange
    {
        /// <summary>
        /// Owning piece: the source that AttackRangeL parses from and the destination that
        /// UpdateJson writes to.
        /// </summary>
        public Piece p;
        public AttackRange(Piece p)
        {
            this.p = p;
            // Default size until the inspector or ShortCut changes it.
            maxRange = 3;
        }

        /// <summary>
        /// Cached groups; stays null until the first AttackRangeL read unless ShortCut or the
        /// setter fills it first.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        List<List<IntPair>> attackRange;

        /// <summary>
        /// The inspector slider is limited to 1 through 6, and every preset below assigns a value
        /// inside that span.
        /// </summary>
        [SerializeField]
        [HideInInspector]
        [Range(1,6)]
        public int maxRange;

        /// <summary>
        /// Reads the piece's string directly, so it shows whatever the last UpdateJson call wrote.
        /// </summary>
        public string Json
        {
            get
            {
                return p.Attack_Range_Json;
            }
        }
        /// <summary>
        /// Copies every IntPair into a TempIntPair in the same outer and inner order, serializes
        /// with LitJson and overwrites the piece's string. For example, groups [[(1,0),(2,0)]]
        /// become one list holding two TempIntPair entries.
        /// </summary>
        public void UpdateJson()
        {
            List<List<TempIntPair>> temp = new List<List<TempIntPair>>();
            for (int i = 0; i < attackRange.Count; i++)
            {
                temp.Add(new List<TempIntPair>());
                foreach (IntPair item in attackRange[i])
                {
                    temp[i].Add(new TempIntPair(item.x, item.y));
                }
            }
            p.Attack_Range_Json = JsonMapper.ToJson(temp);
        }
        /// <summary>
        /// Lazy accessor: the first read parses the piece's JSON and caches the result, and later
        /// reads return the cached list.
        /// </summary>
        public List<List<IntPair>> AttackRangeL
        {
            get
            {
                if (attackRange == null)
                {
                    CustomPrint.Q.print("首次加载 " + p.Name_Depend_On_Language + " 攻击范围数据", CustomPrint.Q.PrintType.Info);
                    // A null string is parsed as "[]", which gives an empty list rather than null.
                    attackRange = JsonMapper.ToObject<List<List<IntPair>>>(p.Attack_Range_Json ?? "[]");
                    // Extra guard so callers never receive null, even if the parser returns
                    // nothing.
                    if (attackRange == null)
                    {
                        attackRange = new List<List<IntPair>>();
                    }
                }
                return attackRange;
            }
            set
            {
                attackRange = value;
            }
        }
        /// <summary>
        /// Places the cell (i, j) into group currentGroup, moving it out of any other group. For
        /// example, Add(1, 0, 2) on a list with one group pads it to three groups, removes (1,0)
        /// everywhere, then appends it to group 2. Passing -1 skips both the padding and the
        /// append, so the cell is only removed.
        /// </summary>
        public void Add(int i, int j, int currentGroup)
        {
            // Pads with empty groups so the index is valid; a negative group never enters this
            // loop.
            while (currentGroup >= AttackRangeL.Count)
            {
                AttackRangeL.Add(new List<IntPair>());
            }
            IntPair ip = new IntPair(i, j);
            // Removing the cell from every group first, by IntPair equality, turns a repeated Add
            // into a move instead of a duplicate.
            foreach (var item in AttackRangeL)
            {
                item.Remove(ip);
            }
            if (currentGroup != -1)
            {
                AttackRangeL[currentGroup].Add(ip);
            }
            // Persists right away so the piece's JSON matches the edit.
            UpdateJson();
        }
        public void Clear()
        {
            // Goes through the setter, so the piece's string becomes "[]".
            AttackRangeL = new List<List<IntPair>>();
            UpdateJson();
        }
        /// <summary>
        /// Replaces the pattern with a preset shape, sets maxRange to match, then persists it. An
        /// enum value with no case leaves the empty list from the next line and keeps maxRange as
        /// it was.
        /// </summary>
        public void ShortCut(Attacktypes at)
        {
            attackRange = new List<List<IntPair>>();
            switch (at)
            {
                case Attacktypes.square:
                    // The eight cells around the piece, each in its own group.
                    attackRange = new List<List<IntPair>>
                    {
                        new List<IntPair>{ new IntPair(-1,-1) },
                        new List<IntPair>{ new IntPair(0,-1) },
                        new List<IntPair>{ new IntPair(1, -1) },
                        new List<IntPair>{ new IntPair(-1,0) },
                        new List<IntPair>{ new IntPair(1,0) },
                        new List<IntPair>{ new IntPair(-1,1) },
                        new List<IntPair>{ new IntPair(0,1) },
                        new List<IntPair>{ new IntPair(1,1) }
                    };
                    maxRange = 2;
                    break;
                case Attacktypes.range2:
                    // Only the ring at distance 2: 5x5 minus the inner 3x3, giving 16 cells.
                    // Adjacent cells are left out.
                    attackRange = new List<List<IntPair>>
                    {
                        new List<IntPair>{ new IntPair(-2,-2) },
                        new List<IntPair>{ new IntPair(-2,-1) },
                        new List<IntPair>{ new IntPair(-2,0) },
                        new List<IntPair>{ new IntPair(-2,1) },
                        new List<IntPair>{ new IntPair(-2,2) },

                        new List<IntPair>{ new IntPair(-1,-2) },
                        new List<IntPair>{ new IntPair(-1,2) },

                        new List<IntPair>{ new IntPair(0,-2) },
                        new List<IntPair>{ new IntPair(0,2) },

                        new List<IntPair>{ new IntPair(1,-2) },
                        new List<IntPair>{ new IntPair(1,2) },

                        new List<IntPair>{ new IntPair(2,-2) },
                        new List<IntPair>{ new IntPair(2,-1) },
                        new List<IntPair>{ new IntPair(2,0) },
                        new List<IntPair>{ new IntPair(2,1) },
                        new List<IntPair>{ new IntPair(2,2) }
                    };
                    maxRange = 3;
                    break;
                case Attacktypes.range23:
                    // Rings at distances 2 and 3: 7x7 minus the inner 3x3, giving 40 cells.
                    attackRange = new List<List<IntPair>>
                    {
                        new List<IntPair>{ new IntPair(-3,-3) },
                        new List<IntPair>{ new IntPair(-3,-2) },
                        new List<IntPair>{ new IntPair(-3,-1) },
                        new List<IntPair>{ new IntPair(-3,0) },
                        new List<IntPair>{ new IntPair(-3,1) },
                        new List<IntPair>{ new IntPair(-3,2) },
                        new List<IntPair>{ new IntPair(-3,3) },

                        new List<IntPair>{ new IntPair(-2,-3) },
                        new List<IntPair>{ new IntPair(-2,-2) },
                        new List<IntPair>{ new IntPair(-2,-1) },
                        new List<IntPair>{ new IntPair(-2,0) },
                        new List<IntPair>{ new IntPair(-2,1) },
                        new List<IntPair>{ new IntPair(-2,2) },
                        new List<IntPair>{ new IntPair(-2,3) },

                        new List<IntPair>{ new IntPair(-1,-3) },
                        new List<IntPair>{ new IntPair(-1,-2) },
                        new List<IntPair>{ new IntPair(-1,2) },
                        new List<IntPair>{ new IntPair(-1,3) },

                        new List<IntPair>{ new IntPair(0,-3) },
                        new List<IntPair>{ new IntPair(0,-2) },
                        new List<IntPair>{ new IntPair(0,2) },
                        new List<IntPair>{ new IntPair(0,3) },

                        new List<IntPair>{ new IntPair(1,-3) },
                        new List<IntPair>{ new IntPair(1,-2) },
                        new List<IntPair>{ new IntPair(1,2) },
                        new List<IntPair>{ new IntPair(1,3) },

                        new List<IntPair>{ new IntPair(2,-3) },
                        new List<IntPair>{ new IntPair(2,-2) },
                        new List<IntPair>{ new IntPair(2,-1) },
                        new List<IntPair>{ new IntPair(2,0) },
                        new List<IntPair>{ new IntPair(2,1) },
                        new List<IntPair>{ new IntPair(2,2) },
                        new List<IntPair>{ new IntPair(2,3) },

                        new List<IntPair>{ new IntPair(3,-3) },
                        new List<IntPair>{ new IntPair(3,-2) },
                        new List<IntPair>{ new IntPair(3,-1) },
                        new List<IntPair>{ new IntPair(3,0) },
                        new List<IntPair>{ new IntPair(3,1) },
                        new List<IntPair>{ new IntPair(3,2) },
                        new List<IntPair>{ new IntPair(3,3) }
                    };
                    maxRange = 4;
                    break;
                case Attacktypes.through2:
                    // Four straight lines, two cells deep. Each group is ordered from near to far.
                    attackRange = new List<List<IntPair>>
                    {
                        new List<IntPair>{ new IntPair(-1,0), new IntPair(-2,0) },
                        new List<IntPair>{ new IntPair(1,0), new IntPair(2,0) },
                        new List<IntPair>{ new IntPair(0,-1), new IntPair(0,-2) },
                        new List<IntPair>{ new IntPair(0,1), new IntPair(0,2) }
                    };
                    maxRange = 3;
                    break;
                case Attacktypes.throughinf:
                    // Same four lines, six cells deep, which matches the maxRange of 6 set below.
                    attackRange = new List<List<IntPair>>
                    {
                        new List<IntPair>{ new IntPair(-1,0), new IntPair(-2,0), new IntPair(-3,0), new IntPair(-4,0), new IntPair(-5,0), new IntPair(-6,0) },
                        new List<IntPair>{ new IntPair(1,0), new IntPair(2,0), new IntPair(3,0), new IntPair(4,0), new IntPair(5,0), new IntPair(6,0) },
                        new List<IntPair>{ new IntPair(0,-1), new IntPair(0,-2), new IntPair(0,-3), new IntPair(0,-4), new IntPair(0,-5), new IntPair(0,-6) },
                        new List<IntPair>{ new IntPair(0,1), new IntPair(0,2), new IntPair(0,3), new IntPair(0,4), new IntPair(0,5), new IntPair(0,6) }
                    };
                    maxRange = 6;
                    break;
                case Attacktypes.wholemap:
                    attackRange = new List<List<IntPair>>();
                    // Every offset from -6 to 6 on both axes: 13 x 13 = 169 cells, minus the
                    // origin, gives 168 single-cell groups.
                    for (int i = -6; i <= 6; i++)
                    {
                        for (int j = -6; j <= 6; j++)
                        {
                            // Skips (0,0), the piece's own cell.
                            if (i != 0 || j != 0)
                            {
                                attackRange.Add(new List<IntPair>() { new IntPair(i, j) });
                            }
                        }
                    }
                    maxRange = 6;
                    break;
                case Attacktypes.rangeinf2:
                    // The full 5x5 block minus the centre, giving 24 cells. Unlike range2, this
                    // includes the adjacent ring.
                    attackRange = new List<List<IntPair>>
                    {
                        new List<IntPair>{ new IntPair(-2,-2) },
                        new List<IntPair>{ new IntPair(-2,-1) },
                        new List<IntPair>{ new IntPair(-2,0) },
                        new List<IntPair>{ new IntPair(-2,1) },
                        new List<IntPair>{ new IntPair(-2,2) },

                        new List<IntPair>{ new IntPair(-1,-2) },
                        new List<IntPair>{ new IntPair(-1,-1) },
                        new List<IntPair>{ new IntPair(-1,0) },
                        new List<IntPair>{ new IntPair(-1,1) },
                        new List<IntPair>{ new IntPair(-1,2) },

                        new List<IntPair>{ new IntPair(0,1) },
                        new List<IntPair>{ new IntPair(0,-1) },
                        new List<IntPair>{ new IntPair(0,-2) },
                        new List<IntPair>{ new IntPair(0,2) },

                        new List<IntPair>{ new IntPair(1,-2) },
                        new List<IntPair>{ new IntPair(1,-1) },
                        new List<IntPair>{ new IntPair(1,0) },
                        new List<IntPair>{ new IntPair(1,1) },
                        new List<IntPair>{ new IntPair(1,2) },

                        new List<IntPair>{ new IntPair(2,-2) },
                        new List<IntPair>{ new IntPair(2,-1) },
                        new List<IntPair>{ new IntPair(2,0) },
                        new List<IntPair>{ new IntPair(2,1) },
                        new List<IntPair>{ new IntPair(2,2) }
                    };
                    maxRange = 3;
                    break;
            }
            // Writes the new preset into the piece's JSON.
            UpdateJson();
        }
    }
}
