/*
 * Checks the data the drives rest on after a returning launch: the car table held by GameManager,
 * values saved through PreManager, and the bays the road segments lay out. The draw counts and
 * street layouts depend on the seed given to Play.Returning, which sets Random before the world is
 * built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules the jobs rest on: the car table, the saved values, and the street's bays.
public class RulesTests
{
    [Fact]
    public void TableGivesTwentyFourCarsWithTypesAndWeights()
    {
        Play.Returning();
        List<GameManager.CarPara> cars = GameManager.instance.carParas;
        Assert.Equal(24, cars.Count);
        // Indexes 0, 10 and 20 must be common, rare and epic, with type numbers 0, 1 and 2.
        Assert.Equal(new[] { "common", "rare", "epic" }, new[] { 0, 10, 20 }.Select(i => cars[i].typeString));
        Assert.Equal(new[] { 0, 1, 2 }, new[] { 0, 10, 20 }.Select(i => cars[i].type));
        Assert.Equal(cars.Sum(c => c.weight), GameManager.instance.totalWeight);
        // Base weights run on from one car to the next: car 23's base equals car 22's base plus
        // its weight.
        Assert.Equal(cars[22].baseWeight + cars[22].weight, cars[23].baseWeight);
        Assert.Equal(21, cars[21].carModelIndex);
        // 5000 draws must stay within 0 to 23, hit all 24 ids and pick car 0 more often than car
        // 20.
        var drawn = Enumerable.Range(0, 5000).Select(i => GameManager.instance.getRandomCarId()).ToList();
        Assert.All(drawn, id => Assert.InRange(id, 0, 23));
        Assert.Equal(24, drawn.Distinct().Count());
        Assert.True(drawn.Count(id => id == 0) > drawn.Count(id => id == 20));
    }

    [Fact]
    public void SavedValuesFollowTheirRules()
    {
        Play.Returning();
        Assert.True(PreManager.isCarUnlock(0));
        Assert.False(PreManager.isCarUnlock(1));
        Assert.False(PreManager.isCarInGarage(0));
        Assert.True(PreManager.isCarInGarage(1));
        PreManager.setCarUnlockNum(0, 2);
        PreManager.setCarUnlockNum(10, 2);
        PreManager.setCarUnlockNum(20, 2);
        // With 2 unlocks each, earnings rise by a per-type step per unlock: common 20 + 2*6 = 32,
        // rare 36 + 2*9 = 54, epic 60 + 2*18 = 96.
        Assert.Equal(20 + 2 * 6, PreManager.getCarEarn(0));
        Assert.Equal(36 + 2 * 9, PreManager.getCarEarn(10));
        Assert.Equal(60 + 2 * 18, PreManager.getCarEarn(20));
        Assert.False(PreManager.isNoAd());
        PreManager.setNoAd(true);
        Assert.True(PreManager.isNoAd());
        int now = PreManager.ConvertDateTimeToSecInt(DateTime.Now);
        // The shop tip turns on once the saved time is six hours old. One minute short gives
        // false, and exactly six hours gives true.
        PreManager.setTimeSec(now - 6 * 3600 + 60);
        Assert.False(PreManager.isShopTipTrue());
        PreManager.setTimeSec(now - 6 * 3600);
        Assert.True(PreManager.isShopTipTrue());
    }

    [Fact]
    public void EachSegmentFillsBothSidesWithBaysAndAnEndAndFindsTheNearestFreeBay()
    {
        Play.Returning(3);
        MyRoadSegs road = GameManager.instance.gameBoard.myRoadSegs;
        Assert.Equal(6, road.parkingRoadSegs.Count);
        // Segments after the first are checked. Each side must cover the segment's length and end
        // in a ROAD_SIDE_END object, and each filled slot holds one object.
        foreach (RoadSeg seg in road.parkingRoadSegs.Skip(1))
        {
            var sides = new[] { seg.parkingSides.leftSide, seg.parkingSides.rightSide };
            foreach (RoadSide side in sides)
            {
                Assert.True(side.totalLength >= seg.roadLength);
                Assert.Equal(PreManager.ROAD_SIDE_END, side.parkingObjs.Last().parkingObjs[0].tag);
                Assert.All(side.parkingObjs.Where(p => !p.isEmpty), p => Assert.Single(p.parkingObjs));
            }
            List<ParkingObj> free = sides.SelectMany(s => s.parkingObjs).Where(p => p.getIsEmpty()).ToList();
            Assert.NotEmpty(free);
            // For a car 6 units into the segment, the expected bay is the lowest free bay z whose
            // far end (z plus GRID_LENGTH) lies past the car. 1000000 stands in when no bay
            // qualifies.
            float carZ = seg.transform.position.z + 6;
            float expected = free.Select(p => p.boundParkCube.transform.position.z).Where(z => z + PreManager.GRID_LENGTH > carZ).DefaultIfEmpty(1000000).Min();
            Assert.Equal(expected, seg.getNearestParkPos(carZ).z, 3);
        }
    }
}
