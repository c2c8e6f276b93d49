/*
 * Eases progress along a cycloid; 0, 0.5 and 1 stay fixed, with zero slope at each end.
 */
using System;
using net.smoothie.easing;

internal static class EasingMath {
    public static double Ease(double a) {   return Cycloid(a);  }
    private static double Cycloid(double a) {   return a - Math.Sin(a * 2 * Pi) / (2 * Pi);   }
    public static double Pi = Math.PI;
    public static double HalfPi = Math.PI / 2;
}
