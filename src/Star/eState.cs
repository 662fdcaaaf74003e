/*
 * Names the six stats a caller can rank by, in the stat arrays' order, with Num as their count.
 */
using UnityEngine;

namespace Star {
    public static partial class EditUtility {
        /// <summary>
        /// パラメータ指定類
        /// </summary>
        public enum eState {
            Hp,
            Atk,
            Mgc,
            Def,
            MDef,
            Spd,
            Num // eStateの数
        }
    }
}
