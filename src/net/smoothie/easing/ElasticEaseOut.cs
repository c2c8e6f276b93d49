/*
 * Stays 0 until progress 0.6, then rises along a quarter cosine to 1 at a=1.
 */
using System;

namespace net.smoothie.easing
{
    internal static class ElasticEaseOut
    {
        public static double Ease(double a)
        {
            double p = 0.6;
            return 1 - Math.Cos((Math.Max(a, p) - p) * Math.PI / (2 - 2 * p));
        }
    }
}
