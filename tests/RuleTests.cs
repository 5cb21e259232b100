using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RuleTests
{
	[Fact]
	public void InvMergesStacksAndSavesPairs()
	{
		Inv inv = new Inv(new List<int> { 5, 2, 7, 1 });
		inv.Add(5, 3);
		Assert.Equal(5, inv.getCount(5));
		Assert.False(inv.consume(7, 2));
		Assert.True(inv.consume(7, 1));
		Assert.Equal(new List<int> { 5, 5 }, inv.saveData);
	}
}
