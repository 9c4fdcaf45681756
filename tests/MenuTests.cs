/*
 * Each test starts a returning player with Play.Returning, drives the game by typing host commands
 * ("click Class.method", optionally followed by an argument, and "wait seconds") through
 * Play.Type, and then checks saved progress in PreManager and PlayerPrefs, the car table in
 * GameManager.instance, the screen text from Host.Show, and live objects found by type.
 * Host.Execute runs one command and returns the host's reply, which is how refused clicks are
 * checked. Purchases go unpaid unless their lines are typed through Paying, which switches
 * BillingStore to paying only for those lines. Ad displays are counted from the calls that
 * AndroidJavaObject records.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Xunit;

// The menus from the start: win a car, garage, shop and packs, settings, ads, effects and the UI hole.
public class MenuTests
{
    /// <summary>
    /// Tests use this to count open canvases and dealt cards, so a count of one also proves that a
    /// click opened no second copy.
    /// </summary>
    static T[] All<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>();

    /// <summary>
    /// The index is the car id; the launch test shows the table holds 24 entries, so ids run from 0
    /// to 23.
    /// </summary>
    static GameManager.CarPara Para(int carId) => GameManager.instance.carParas[carId];

    // Pays every purchase while the lines are typed, as no player's store does here.
    static void Paying(params string[] lines)
    {
        BillingStore.PayFromNowOn(true);
        // Because of the finally, paying is switched off again even when a typed line fails an
        // assertion or throws, so no later test finds its purchases paid.
        try
        {
            Play.Type(lines);
        }
        finally
        {
            BillingStore.PayFromNowOn(false);
        }
    }

    /// <summary>
    /// The first pick must be a new car with unlock count 0. The loop then spins again until an
    /// owned car comes up, and that duplicate must raise the unlock count to 1 and add the type's
    /// same-card prize to the car's earn.
    /// </summary>
    [Fact]
    public void WinACarUnlocksANewCarAndADuplicateAddsItsPrize()
    {
        Play.Returning(5);
        Play.Type("click GameScene.showWatchWinACarAd", "wait 1", "click WinACarCanvas.selectWinCar", "wait 3");
        GameManager.NewAddCardInfo won = GameManager.instance.newAddCarInfos.Last();
        Assert.True(won.isNew);
        Assert.True(PreManager.isCarUnlock(won.id));
        Assert.Equal(0, PreManager.getCarUnlockNum(won.id));
        Assert.Contains("SelectedCarCard(Clone)/Name: " + Para(won.id).name, Host.Show());
        // The ad button spins again until a car already held comes up.
        for (int spins = 1; won.isNew; spins++)
        {
            // This bounds the loop, so a draw that never repeats a car fails the test instead of
            // spinning forever.
            Assert.True(spins < 20);
            Play.Type("click WinACarCanvas.showWatchAdWinACar", "wait 1", "click WinACarCanvas.selectWinCar", "wait 3");
            Assert.Single(All<WinACarCanvas>());
            won = GameManager.instance.newAddCarInfos.Last();
        }
        int prize = PreManager.getSameCardPrizeByType(Para(won.id).type);
        Assert.Equal(1, PreManager.getCarUnlockNum(won.id));
        // preEarnMoneyNum is the earn recorded before the duplicate was added. If it was 10 and
        // the prize is 5, the car must now earn 15.
        Assert.Equal(won.preEarnMoneyNum + prize, PreManager.getCarEarn(won.id));
        // The wait gives the EarnAdd label time to finish counting up before the screen is read.
        Play.Type("wait 1.5");
        Assert.Contains("SelectedCarCard(Clone)/EarnAdd: +" + prize, Host.Show());
        // A bonus under 6 counts up by ones to its total.
        SelectedCarCard card = All<SelectedCarCard>().Single();
        // Setting the field and calling updateEarnAddText by hand restarts the count with a small
        // total of its own, whatever prize the draw above gave.
        card.earnNumAdd = 3;
        card.updateEarnAddText();
        Play.Type("wait 1");
        Assert.Contains("SelectedCarCard(Clone)/EarnAdd: +3", Host.Show());
        // Claiming closes the win-a-car canvas and leaves exactly one garage open.
        Play.Type("click WinACarCanvas.claim", "wait 1");
        Assert.Single(All<GarageCanvas>());
        Assert.Empty(All<WinACarCanvas>());
    }

    [Fact]
    public void GarageMovesACarUpAndSwapsAndTheTopCarsDrive()
    {
        Play.Returning();
        // The cars are unlocked before the garage opens, so its list holds cars 3 and 7 next to
        // the starting car 0.
        PreManager.setCarUnlock(3, true);
        PreManager.setCarUnlock(7, true);
        Play.Type("click GameScene.showGaragePanel", "wait 1");
        GarageCanvas garage = All<GarageCanvas>()[0];
        // A top slot is empty and the first garage slot holds car 3: the guide shows.
        Assert.True(garage.maskImage.gameObject.activeSelf && garage.handObj.activeSelf);
        // Cards 0 to 3 are the four top slots and card 4 is the first in the garage list: this
        // click selects car 3, and the next click puts it in top slot 1, taking it out of the
        // garage.
        Play.Type("click MyCarCard[4].onClick", "wait 0.5");
        Assert.Contains("SelectedCarShowPanel/SelectedCarCard(Clone)/Name: " + Para(3).name, Host.Show());
        Play.Type("click MyCarCard[1].onClick", "wait 0.5");
        Assert.Equal(3, PreManager.getGarageTopCarId(1));
        Assert.False(PreManager.isCarInGarage(3));
        // Top slot 0 (car 0) swaps with the garage's first card, now car 7.
        Play.Type("click MyCarCard[0].onClick", "wait 0.5", "click MyCarCard[4].onClick", "wait 0.5");
        // -1 marks a top slot that holds no car; slots 2 and 3 are never filled here.
        Assert.Equal(new[] { 7, 3, -1, -1 }, Enumerable.Range(0, 4).Select(PreManager.getGarageTopCarId));
        Assert.True(PreManager.isCarInGarage(0));
        Play.Type("click GarageCanvas.back", "wait 0.5");
        Assert.Empty(All<GarageCanvas>());
        Assert.Contains("HomeCanvas/HomeBottom/TapToPlay/Label: tap to play", Host.Show());
        // After going back home, the car that drives must be one of the two cars now in the top
        // slots.
        Assert.Contains(Play.Car.carId, new[] { 7, 3 });
    }

    [Fact]
    public void FreePackAfterTheCountdownDealsThreeDistinctCars()
    {
        Play.Returning();
        // The last claim is set 6 hours minus 3 seconds ago (now - 21600 + 3), so about 3 seconds
        // of the countdown remain, which ends well inside the 5-second wait below.
        int lastClaim = PreManager.ConvertDateTimeToSecInt(DateTime.Now) - 6 * 3600 + 3;
        PreManager.setTimeSec(lastClaim);
        Play.Type("click HomeCanvas.onShopClick", "wait 0.1");
        // Only the prefix "00:00:0" is matched, because the exact second shown depends on timing.
        Assert.Contains("ShopCanvas(Clone)/TimeCountBg/TimeText: 00:00:0", Host.Show());
        Assert.DoesNotContain("claim 3 free cards", Host.Show());
        Play.Type("wait 5");
        Assert.Contains("ShopCanvas(Clone)/ClaimButton/Label: claim 3 free cards", Host.Show());
        // The countdown's end keeps the claim waiting; only the claim starts the next six hours.
        Assert.Equal(lastClaim, PreManager.getTimeSec());
        // The trailing 3 is passed to getPrizeCard as its argument.
        Play.Type("click ShopCanvas.getPrizeCard 3", "wait 1");
        Assert.True(PreManager.getTimeSec() > lastClaim);
        int[] cars = All<SelectedCarCard>().Select(c => c.carId).ToArray();
        // The three dealt cards must be three different cars, and all of them unlocked.
        Assert.Equal(3, cars.Distinct().Count());
        Assert.All(cars, id => Assert.True(PreManager.isCarUnlock(id)));
        // After one onDown click per dealt card, three MyCarCard objects exist and the get-it
        // button is labelled.
        Play.Type("click WinNCarsCanvas.onDown", "wait 0.5", "click WinNCarsCanvas.onDown", "wait 0.5", "click WinNCarsCanvas.onDown", "wait 1.5");
        Assert.Equal(3, All<MyCarCard>().Length);
        Assert.Contains("WinNCarsCanvas(Clone)/GetButton/Label: get it", Host.Show());
        Play.Type("click WinNCarsCanvas.getIt", "wait 0.5");
        Assert.Single(All<GarageCanvas>());
    }

    [Fact]
    public void ClickPressesOnlyAButtonOnScreen()
    {
        Play.Returning();
        MyCarRole car = Play.Car;
        // "not on screen" is the reply when a button calls the method but is not shown; "no button
        // calls" is the reply when no button calls it at all.
        Assert.Equal("not on screen: HomeCanvas.watchContinueAd\n", Host.Execute("click HomeCanvas.watchContinueAd"));
        Play.Type("click HomeCanvas.onShopClick", "wait 0.1");
        Assert.Equal("not on screen: ShopCanvas.getPrizeCard\n", Host.Execute("click ShopCanvas.getPrizeCard 3"));
        Assert.Equal("no button calls ShopCanvas.buyBoudle3CallBack\n", Host.Execute("click ShopCanvas.buyBoudle3CallBack"));
        Assert.Equal("no button calls GameScene.showAndCreateCard\n", Host.Execute("click GameScene.showAndCreateCard 75"));
        Play.Type("wait 1");
        Assert.Empty(All<WinNCarsCanvas>());
        // Exactly one of the 24 cars is still unlocked, and the same car object drives, so none of
        // the refused commands granted or changed anything.
        Assert.Single(Enumerable.Range(0, 24), PreManager.isCarUnlock);
        Assert.Same(car, Play.Car);
    }

    [Fact]
    public void PaidPackDealsSeventyFiveCardsAndAnUnpaidOneNothing()
    {
        Play.Returning();
        // Without Paying the store does not pay, so the pack deals no cards and the single
        // starting car stays the only one unlocked.
        Play.Type("click HomeCanvas.onShopClick", "wait 0.1", "click ShopCanvas.buyBoudle3", "wait 0.5");
        Assert.Empty(All<WinNCarsCanvas>());
        Assert.Single(Enumerable.Range(0, 24), PreManager.isCarUnlock);
        // No ads, bought later from the settings, does not give the unpaid pack.
        Play.Type("click ShopCanvas.back", "wait 0.5", "click HomeCanvas.showSetting", "wait 0.5");
        Paying("click Setting.noAds", "wait 0.5");
        Assert.True(PreManager.isNoAd());
        Assert.Empty(All<WinNCarsCanvas>());
        Play.Type("click Setting.hide", "click HomeCanvas.onShopClick", "wait 0.1");
        Paying("click ShopCanvas.buyBoudle3", "wait 0.5");
        SelectedCarCard[] cards = All<SelectedCarCard>();
        Assert.Equal(75, cards.Sum(c => c.num));
        // The six cards come out ordered by car type: one of type 2, two of type 1 and three of
        // type 0, each a different car, 75 cards in all.
        Assert.Equal(new[] { 2, 1, 1, 0, 0, 0 }, cards.Select(c => Para(c.carId).type));
        Assert.Equal(6, cards.Select(c => c.carId).Distinct().Count());
        Assert.All(cards, c => Assert.True(PreManager.isCarUnlock(c.carId)));
    }

    [Fact]
    public void PaidPackOfTwentyFiveGivesEachOfItsSixCarsACard()
    {
        // With this seed the first type-0 car could draw 17 of the 19 left, and the last none.
        Play.Returning(8);
        Play.Type("click HomeCanvas.onShopClick", "wait 0.1");
        Paying("click ShopCanvas.buyBestOffer", "wait 0.5");
        int[] nums = All<SelectedCarCard>().Select(c => c.num).ToArray();
        // Six cards must share the 25 so that each gets at least one; the Returning argument fixes
        // the draw described above.
        Assert.Equal(6, nums.Length);
        Assert.Equal(25, nums.Sum());
        Assert.All(nums, n => Assert.True(n >= 1));
    }

    [Fact]
    public void SettingsSwitchesSaveAndSoundOffSilencesTheGame()
    {
        Play.Returning();
        Play.Type("click HomeCanvas.showSetting", "wait 0.5");
        Assert.Contains("SettingCanvas(Clone)/SoundText: sound on", Host.Show());
        AudioSource audio = SoundManager.instance.audioSource;
        // Sound and vibration are both switched off before the garage opens, and both choices are
        // saved as 0 in PlayerPrefs.
        Play.Type("click Setting.onSoundClick", "click Setting.onShakeClick", "click GameScene.showGaragePanel", "wait 0.5");
        Assert.Contains("SettingCanvas(Clone)/SoundText: sound off", Host.Show());
        Assert.Contains("SettingCanvas(Clone)/ShakeText: vibrate off", Host.Show());
        Assert.Equal(0, PlayerPrefs.GetInt("sound"));
        Assert.Equal(0, PlayerPrefs.GetInt("shake"));
        // The garage opens silently; with the sound back on its back button is heard.
        Assert.Equal("sound0", audio.clip.name);
        Play.Type("click Setting.onSoundClick", "click GarageCanvas.back", "wait 0.5");
        Assert.Equal("sound11", audio.clip.name);
        // The policy button reopens the same privacy panel that the first launch shows; closing it
        // and hiding the settings leaves no Setting object.
        Play.Type("click Setting.policy", "wait 0.1");
        Assert.Contains("GDPRCanvas(Clone)/Panel/Accept/Label: accept", Host.Show());
        Play.Type("click GRPD.closeGPDRPanel", "click Setting.hide", "wait 0.1");
        Assert.Empty(All<Setting>());
    }

    /// <summary>
    /// Counts the recorded displayAd calls for one ad site, such as GameEnd or Banner.
    /// </summary>
    static int Displayed(string site) => AndroidJavaObject.calls.Count(c => c == "displayAd " + site);

    [Fact]
    public void RewardedAdRewardsOnceAndNoAdsStopsTheGameEndAd()
    {
        Play.Returning();
        Play.Type("click GameScene.showWatchWinACarAd", "wait 0.5");
        Assert.Single(All<WinACarCanvas>());
        Play.Type("click WinACarCanvas.selectWinCar", "wait 3", "click WinACarCanvas.claim", "wait 1", "click GarageCanvas.back", "wait 25");
        // Two returns home 25 s after launch: the game-end ad plays at the first only.
        Play.Type("click GameScene.showGaragePanel", "wait 1", "click GarageCanvas.back", "wait 1");
        Play.Type("click GameScene.showGaragePanel", "wait 1", "click GarageCanvas.back", "wait 1");
        // Only one game-end ad is counted for the two returns home.
        Assert.Equal(1, Displayed("GameEnd"));
        Assert.Empty(All<WinACarCanvas>());
        Play.Type("click HomeCanvas.showSetting", "wait 0.5");
        Paying("click Setting.noAds", "wait 0.5");
        // After no ads is bought, another return home more than 25 seconds later still counts one
        // game-end ad, and the banner has been shown once.
        Play.Type("click Setting.hide", "wait 25", "click GameScene.repeatGame", "wait 1");
        Assert.Equal(1, Displayed("GameEnd"));
        Assert.Equal(1, Displayed("Banner"));
        // Buying no ads does not stop the win-a-car ad from opening its canvas.
        Play.Type("click GameScene.showWatchWinACarAd", "wait 0.5");
        Assert.Single(All<WinACarCanvas>());
    }

    [Fact]
    public void SpentEffectsRemoveOrDeactivateThemselves()
    {
        Play.Returning();
        ParticleSystem startFire = GameManager.instance.gameBoard.myPss.startFirePs;
        Play.Type("click HomeCanvas.onTap");
        // Parking the car spawns AutoDestroyPs effects, which must all be gone 1.2 seconds later.
        Play.Park(1.5f, 1f);
        Assert.NotEmpty(All<AutoDestroyPs>());
        Play.Type("wait 1.2");
        Assert.Empty(All<AutoDestroyPs>());
        // The next car's start fire goes out, kept for the next start.
        for (int frames = 0; !startFire.gameObject.activeSelf; frames++)
        {
            // 120 frames of 0.02 s gives the next start fire at most 2.4 seconds to turn on.
            Assert.True(frames < 120);
            Play.Type("wait 0.02");
        }
        Play.Type("wait 0.6");
        Assert.False(startFire.gameObject.activeSelf);
        // The start fire is switched off, not destroyed, so the next start can use the same
        // object.
        Assert.True(startFire != null);
    }

    [Fact]
    public void HoleImageCutsThroughTheActiveHolesAboveIt()
    {
        Play.Returning();
        PreManager.setCarUnlock(3, true);
        Play.Type("click GameScene.showGaragePanel", "wait 1");
        Image guide = All<GarageCanvas>()[0].maskImage;
        HoleImage dark = guide.GetComponent<RemoveMask>().holeImage;
        // A second Hole between the guide's and its dark overlay.
        var inner = new GameObject("Inner", typeof(RectTransform), typeof(Image), typeof(Hole));
        // The inner object is placed under the guide with worldPositionStays false, and the dark
        // overlay moves under it, so the overlay now sits below two Hole objects.
        inner.transform.SetParent(guide.transform, false);
        dark.transform.SetParent(inner.transform, false);
        // The material is read after the reparenting, so its stencil values reflect the new
        // nesting.
        Material material = dark.materialForRendering;
        Assert.Equal(3, material.GetInt("_Stencil"));
        Assert.Equal(3, material.GetInt("_StencilReadMask"));
        Assert.Equal((int)CompareFunction.NotEqual, material.GetInt("_StencilComp"));
        // removeHoleMask must switch off both the guide's Hole and the dark image, after which the
        // overlay's stencil depth is measured again from the root sort-override canvas.
        Play.Type("click RemoveMask.removeHoleMask");
        Assert.False(guide.GetComponent<Hole>().enabled || dark.enabled);
        Assert.Equal(1, HoleImage.GetStencilDepth(dark.transform, MaskUtilities.FindRootSortOverrideCanvas(dark.transform)));
    }
}
