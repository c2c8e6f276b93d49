/*
 * Quadratic ease-out 2a − a²: maps 0→0 and 1→1, flattening at 1.
 */
namespace net.smoothie.easing
{
    internal static class BackEaseOut
    {
    	public static double Ease(double a)
        {
            return -1 * a * (a - 2);
        }
    }
}
