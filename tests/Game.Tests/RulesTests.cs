/*
 * Checks RandomArray: a count below the source length gives no repeats, while a larger count with
 * false allows repeats and draws only source values.
 */
using System.Linq;
using Xunit;

public class RulesTests
{
    [Fact]
    public void RandomArrayBelowTheLengthRepeatsNothingAndAtItFillsEverySlot()
    {
        // A fixed seed makes the draw repeatable between runs.
        UnityEngine.Random.InitState(1);
        int[] source = { 1, 2, 3, 4, 5 };

        int[] picked = source.RandomArray(4);
        Assert.Equal(4, picked.Distinct().Count());

        int[] full = source.RandomArray(7, false);
        Assert.Equal(7, full.Length);
        Assert.All(full, v => Assert.Contains(v, source));
    }
}
