/*
 * Drives the garage menu to check car prices, buying with too few diamonds and which upgrade is
 * offered, setting or reading data.persistentObject directly around the clicks.
 */
using UnityEngine;
using Xunit;

/// <summary>Garage's price, buy and upgrade rules.</summary>
public class GarageRulesTests : Game
{
	const string garage = "UI/Garage/Menu/";

	[Fact]
	public void firstCarIsFreeOthersAreForSaleAndTheLastIsLockedEvenOwned()
	{
		start();
		// Marks the last car as owned to show that ownership alone does not unlock it.
		data.persistentObject.boughtCars[3] = true;
		toGarage();
		Assert.True(shown(garage + "Play"));
		Assert.False(shown(garage + "Buy"));
		click(garage + "Right");
		Assert.False(shown(garage + "Play"));
		Assert.True(shown(garage + "Buy"));
		// The second car costs 10000 and the third 15000.
		Assert.Equal("10000", text(garage + "Buy/Label"));
		Assert.False(shown(garage + "LockedCar"));
		click(garage + "Right");
		Assert.Equal("15000", text(garage + "Buy/Label"));
		click(garage + "Right");
		Assert.True(shown(garage + "LockedCar"));
		Assert.False(shown(garage + "Play"));
		Assert.False(shown(garage + "Right"));
	}

	[Fact]
	public void shortOfDiamondsOpensTheStoreForCarsAndUpgrades()
	{
		start();
		toGarage();
		// With the starting balance of 0 diamonds, both the buy and the upgrade open the store and
		// leave the profile unchanged.
		click(garage + "Right");
		click(garage + "Buy");
		Assert.True(shown("UI/Store"));
		Assert.False(data.persistentObject.boughtCars[1]);
		click("UI/Store/Back");
		Assert.False(shown("UI/Store"));
		click(garage + "Left");
		click(garage + "Up");
		click(garage + "Upgrade");
		Assert.True(shown("UI/Store"));
		Assert.Equal(0, data.persistentObject.globalUpgradeLevel[0]);
		Assert.Equal(0, data.persistentObject.diamonds);
	}

	[Fact]
	public void onlyTheNextUpgradeOfAnOwnedCarIsForSale()
	{
		start();
		toGarage();
		// FreeMoney brings the balance to 5000000, so the 10000 upgrade leaves 4990000.
		click(garage + "FreeMoney");
		click(garage + "Up");
		Assert.True(shown(garage + "Upgrade"));
		Assert.Equal("10000", text(garage + "Upgrade/Label"));
		Assert.False(shown(garage + "Play"));
		click(garage + "Upgrade");
		Assert.Equal(1, data.persistentObject.globalUpgradeLevel[0]);
		Assert.Equal(4990000, data.persistentObject.diamonds);
		Assert.False(shown(garage + "Upgrade"));
		Assert.True(shown(garage + "Play"));
		// The second car is not owned, so its upgrade shows as locked.
		click(garage + "Right");
		click(garage + "Up");
		Assert.False(shown(garage + "Upgrade"));
		Assert.True(shown(garage + "LockedUpgrade"));
	}
}
