using net.smoothie.easing;
using Xunit;

public class EasingTests {
    [Fact]
    public void CurvesMapEndsAndCommentedMidpoints() {
        // Every curve maps 0 to 0 and 1 to 1. Back ease-out gives 0.75 at the midpoint, and
        // elastic is back at 0 at 0.6.
        Assert.Equal(0, EasingMath.Ease(0), 9);
        Assert.Equal(0.5, EasingMath.Ease(0.5), 9);
        Assert.Equal(1, EasingMath.Ease(1), 9);
        Assert.Equal(0, BackEaseOut.Ease(0), 9);
        Assert.Equal(0.75, BackEaseOut.Ease(0.5), 9);
        Assert.Equal(1, BackEaseOut.Ease(1), 9);
        Assert.Equal(0, ElasticEaseOut.Ease(0), 9);
        Assert.Equal(0, ElasticEaseOut.Ease(0.6), 9);
        Assert.Equal(1, ElasticEaseOut.Ease(1), 9);
    }
}
