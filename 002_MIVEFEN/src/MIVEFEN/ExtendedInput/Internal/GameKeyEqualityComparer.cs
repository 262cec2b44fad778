/*
 * Compares game keys by their enum value and uses that integer value directly as the hash.
 */
using System.Collections.Generic;

namespace MIVEFEN.ExtendedInput.Internal
{
    public struct GameKeyEqualityComparer : IEqualityComparer<GameKey>
    {
        public bool Equals(GameKey x, GameKey y)
        {
            return x == y;
        }

        public int GetHashCode(GameKey obj)
        {
            return (int)obj;
        }
    }
}
