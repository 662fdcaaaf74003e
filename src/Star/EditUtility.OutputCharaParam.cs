/*
 * Holds the results of stat calculations: level, progress within the level, and seven whole-number
 * stats. A companion struct holds percentage modifiers for the same stats. Both turn into
 * six-entry arrays that leave Luck out.
 */
using UnityEngine;
using System.Runtime.InteropServices;

namespace Star {
    public static partial class EditUtility {
        [StructLayout(LayoutKind.Sequential)]
        public struct OutputCharaParam {
            public int Lv { get; set; }
            public long NowExp { get; set; } // 現在のレベルにおける、取得している経験値の量
            public long NextMaxExp { get; set; } // 現在のレベルから、次のレベルに上がるために必要な経験値の量

            public int Hp { get; set; }
            public int Atk { get; set; }
            public int Mgc { get; set; }
            public int Def { get; set; }
            public int MDef { get; set; }
            public int Spd { get; set; }
            public int Luck { get; set; }

            /// <summary>
            /// The array order Hp, Atk, Mgc, Def, MDef, Spd matches eState, so an eState value can
            /// index the result.
            /// </summary>
            public int[] ToIntsForCharaStatus() {
                return new int[] { Hp, Atk, Mgc, Def, MDef, Spd };
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct OutputPercentageParam {
            /// <summary>
            /// Each value is a percentage that CalcParamCorrect applies, so 10 means ×1.1 and 0
            /// leaves the stat unchanged.
            /// </summary>
            public float Hp { get; set; }
            public float Atk { get; set; }
            public float Mgc { get; set; }
            public float Def { get; set; }
            public float MDef { get; set; }
            public float Spd { get; set; }
            public float Luck { get; set; }

            public float[] ToFloatsForCharaStatusPercent() {
                return new float[] { Hp, Atk, Mgc, Def, MDef, Spd };
            }
        }
    }
}
