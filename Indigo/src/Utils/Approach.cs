using Indigo.Core;
using System;

namespace Indigo.Utils
{
    public static class Approach
    {
        /// <summary>
        ///     Gradually approaches the 'to' parameter with a defined 'amount'.
        /// </summary>
        /// <param name="target">The objects current value</param>
        /// <param name="to">The target value to approach.</param>
        /// <param name="amount">The amount to approach the target by.</param>
        public static void TowardsWithDecay(ref float target, float to, float amount = 0.1f)
        {
            // Each call closes the fraction 'amount' of the remaining gap. From 0 towards 10 at
            // 0.1 this gives 1, then 1.9, then 2.71. With amount between 0 and 1 it never lands
            // exactly on 'to'. At 1 it snaps there, and above 1 it overshoots.
            target = target + (to - target) * amount;
        }

        /// <summary>
        ///     Approaches the current angle towards a point at a certain 'lookEase'.
        /// </summary>
        /// <param name="x">The x part of the starting point</param>
        /// <param name="targetX">The x part of the ending point.</param>
        /// <param name="y">The y part of the starting point.</param>
        /// <param name="targetY">The y part of the ending point.</param>
        /// <param name="currentAngle">The current angle.</param>
        /// <param name="lookEase">The amount by which to approach the target</param>
        /// <returns>The new angle.</returns>
        public static float Angle(float x, float y, float targetX, float targetY, float currentAngle,
                                  float lookEase = 0.3f)
        {
            currentAngle *= 0.017453292f;

            // The heading is turned into a unit vector, and the blending is done on vectors. This
            // avoids the jump where angles wrap around.
            float xAngle = (float)Math.Cos(currentAngle);
            float yAngle = (float)Math.Sin(currentAngle);

            // The position to face
            var diffX = targetX - x;
            var diffY = targetY - y;
            // Scaling the offset to unit length puts it on the same scale as the heading vector,
            // so lookEase alone sets the rate.
            Normalize(ref diffX, ref diffY);

            // Lerping as usual ;)
            xAngle += (diffX - xAngle) * lookEase;
            yAngle += (diffY - yAngle) * lookEase;

            var result = ((float)Math.Atan2(yAngle, xAngle) * 57.295776f);
            result %= 360;
            // % keeps the sign of the dividend in C#, so negative results are shifted up. For
            // example, -90 becomes 270, keeping the result in [0, 360).
            if (result < 0) result += 360;
            return result;
        }

        /// <summary>
        ///     Approaches the current angle towards a point at a certain 'lookEase'.
        /// </summary>
        /// <param name="angle">The current angle.</param>
        /// <param name="targetAngle">The target angle.</param>
        /// <param name="lookEase">The amount by which to approach the target.</param>
        public static void Angle(ref float angle, float targetAngle, float lookEase)
        {
            //convert target angle to point to avoid nan errors
            var p = Point.FromAngle(targetAngle, 50);
            // The length 50 does not change the outcome, since Angle normalizes the offset.
            angle = Angle(0, 0, p.X, p.Y, angle, lookEase);
        }

        private static void Normalize(ref float x, ref float y)
        {
            // A zero vector is left as it is, because dividing by its zero length would give NaN.
            if (x == 0 && y == 0) return;

            var length = (float)Math.Sqrt(x * x + y * y);
            var inverseLength = 1f / length;
            x = x * inverseLength;
            y = y * inverseLength;
        }
    }
}
