using System;
using System.IO;
using UnityEngine;
using Xunit;

public class PoolingPoolTests
{
	public PoolingPoolTests()
	{
		PlayerLoop.Reset();
		PlayerLoop.PersistentDataPath = Path.Combine(Path.GetTempPath(), "pool-tests-" + Guid.NewGuid());
	}

	// AudioEngine skips a sound when its emitter pool is exhausted and returns finished emitters for reuse.
	[Fact]
	public void PoolHandsOutEachCopyOnceThenNullAndReusesTakenBackCopies()
	{
		var pool = new pooling_pool(new GameObject("emitter"), 2);
		GameObject a = pool.giveObject(), b = pool.giveObject();

		Assert.True(a.activeSelf && b.activeSelf && a != b);
		Assert.Null(pool.giveObject());
		pool.takeObject(a);
		Assert.False(a.activeSelf);
		Assert.Same(a, pool.giveObject());
	}
}
