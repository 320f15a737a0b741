/*
 * Checks that BinaryHeapMin dequeues values ascending, drops duplicates, and returns null when
 * empty.
 */
using Xunit;

public class HeapTests
{
    [Fact]
    public void DequeueMinGivesEachValueOnceInAscendingOrder()
    {
        Assert.StartsWith("1 2 3 4 5 20 21\n", Scene.Run("heap 1 2 3 20 21 4 5 3"));
        Assert.Null(new BinaryHeapMin<string>().DequeueMin());
    }
}
