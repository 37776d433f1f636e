/*
 * Declares two numbered enums that both use 0 for NONE. The sentai and special kinds in Type start
 * at 21, leaving values 5 to 20 unused.
 */
using System;
using UnityEngine;

namespace Sentai
{
    public class Chain
    {
        public enum Type
        {
            NONE = 0,

            DOUBLE = 1,

            TRIPLE = 2,

            DOUBLE_COLOR = 3,

            TRIPLE_COLOR = 4,

            DOUBLE_SENTAI = 21,

            TRIPLE_SENTAI = 22,

            DOUBLE_SPECIAL = 23,

            TRIPLE_SPECIAL = 24,
        }

        public enum TargetType
        {
            NONE = 0,
            CHARACTER = 1,
            CARD = 2,
        }
    }
}
