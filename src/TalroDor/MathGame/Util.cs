/*
 * Draws random floats and ints from one shared System.Random.
 */
using UnityEngine;

namespace TalroDor.MathGame
{
    public static class Util
    {
        private static System.Random Random = new System.Random();

        public static float RandomValue()
        {
            return (float)Random.NextDouble();
        }
        /// <summary>
        /// Scales a value in [0, 1) onto min to max; a draw of 0.5 with range 2 to 6 gives 4.
        /// </summary>
        public static float RandomRange(float min, float max)
        {
            return min + (float)Random.NextDouble() * (max - min);
        }
        public static int RandomRange(int min, int max)
        {
            // Max is exclusive, so RandomRange(1, 4) returns 1, 2 or 3.
            return Random.Next(min, max);
        }
    }
}
