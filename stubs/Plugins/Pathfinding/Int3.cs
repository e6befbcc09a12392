// Stand-in for Pathfinding.Int3: an integer position in millimetres, as A* stores node positions.
using System;
using UnityEngine;

namespace Pathfinding
{
    public struct Int3
    {
        public const float FloatPrecision = 1000f;
        public const float PrecisionFactor = 0.001f;

        public int x;
        public int y;
        public int z;

        public Int3(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static explicit operator Int3(Vector3 ob)
        {
            return new Int3((int)Math.Round(ob.x * FloatPrecision), (int)Math.Round(ob.y * FloatPrecision), (int)Math.Round(ob.z * FloatPrecision));
        }

        public static explicit operator Vector3(Int3 ob)
        {
            return new Vector3(ob.x * PrecisionFactor, ob.y * PrecisionFactor, ob.z * PrecisionFactor);
        }
    }
}
