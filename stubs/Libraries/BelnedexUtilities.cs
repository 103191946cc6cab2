// Stand-in for Belnedex.Utilities (the maker's general helper library, not in this tree):
// only ConvertValue.RoundDown, which the option settings call.
using System;

namespace Belnedex.Utilities
{
    public static class ConvertValue
    {
        /// <summary>Rounds toward the lower value at the given number of decimals (12.349, 2 → 12.34).</summary>
        public static decimal RoundDown(decimal value, int decimals)
        {
            decimal scale = 1m;
            for (int i = 0; i < decimals; i++) scale *= 10m;
            return Math.Floor(value * scale) / scale;
        }
    }
}
