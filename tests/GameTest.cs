using System;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a clean engine and ends with no script error.</summary>
public abstract class GameTest : IDisposable
{
    protected const float Frame = 1f / 30f;

    protected GameTest()
    {
        Engine.Reset();
        GameUtility.AllowUserInput = false;
    }

    public virtual void Dispose()
    {
        Assert.Empty(Engine.Errors);
    }
}
