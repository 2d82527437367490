/*
 * Checks the showroom: balances read from the save, browsing four cars, buying with each balance,
 * unlocking by rewarded video and starting a drive. Tests that need saved values set PlayerPrefs
 * and then create a new Host, because the session's first host started from an empty save. State
 * joins what Purchase, MainMenu and the scene show into one string, so one comparison checks that
 * they agree with the price label and buttons.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class ShowroomTests : Session
{
    /// <summary>
    /// Looked up anew each time, so it is always the Purchase of the scene now loaded.
    /// </summary>
    static Purchase Shop => (Purchase)Object.FindObjectOfType(typeof(Purchase));

    [Fact]
    public void ShowroomOpensWithSavedBalancesAndCarZero()
    {
        PlayerPrefs.SetInt("TotalScore", 1200);
        PlayerPrefs.SetInt("TotalPickUps", 4);
        PlayerPrefs.SetFloat("DistenceCovered", 3.7f);
        host = new Host();
        Run("wait 1");

        var p = Shop;
        // 3.7 shows as 3 KM, whole kilometres only, on both the shop and the main menu labels.
        Assert.Equal(new[] { "1200", "4", "3 KM" }, new[] { p.TotalScore_text.text, p.TotalPickUps_text.text, p.TotalDistenceCoverd_Text.text });
        Assert.Equal(new[] { "1200", "4", "3 KM" }, new[] { p.mainTotalScore_txt.text, p.mainTotalPickups_txt.text, p.mainTotalDistence_txt.text });
        Assert.Equal("Free", p.price_Text.text);
        Assert.Equal(new[] { "Car0" }, p._price.Where(x => x.car.activeSelf).Select(x => x.car.name));
        Assert.True(p.PlayButton.activeSelf && p.PlayButton_main.activeSelf && !p.BuyButton.activeSelf);
        Assert.Equal(new[] { 0.2f, 0.3f, 0.4f, 0.5f }, new[] { p.acc_bar, p.handling_bar, p.topspeed_bar, p.nitro_bar }.Select(b => b.fillAmount));
    }

    // The car on show in Purchase and MainMenu and in the scene, the price label, the buttons shown.
    static string State()
    {
        var p = Shop;
        var menu = (MainMenu)Object.FindObjectOfType(typeof(MainMenu));
        // The fields are every active car, the car at PlayerIndex and MainMenu's current vehicle.
        // Buy and Play each need both copies of the button, and paint needs both paint buttons.
        return string.Concat(p._price.Where(x => x.car.activeSelf).Select(x => x.car.name)) + " " + p._price[p.PlayerIndex].car.name
            + " " + menu.vehicles[menu.currentVehicle].name + "|" + p.price_Text.text + "|" + (p.BuyButton.activeSelf && p.BuyButton_main.activeSelf ? "Buy" : "")
            + (p.PlayButton.activeSelf && p.PlayButton_main.activeSelf ? "Play" : "") + (p.tyrePaint_btn.interactable && p.bodyPaint_btn.interactable ? "|paint" : "");
    }

    [Fact]
    public void BrowsingFollowsOwnershipAndWrapsBothWays()
    {
        PlayerPrefs.SetInt("Car3", 1);
        PlayerPrefs.SetInt("TotalPickUps", 5);
        host = new Host();
        Run("press tyrePaint_btn");
        Assert.True(Shop.colorPicker.showPicker);

        // Select is lazy, so the presses happen only when Assert.Equal enumerates seen, each
        // followed by its State. Prev from car 0 wraps to car 3, and Next wraps from car 3 back to
        // car 0.
        var seen = new[] { "Prev", "Next", "Next", "Next", "Next", "Next" }.Select(b => { Run("press " + b); return State(); });
        Assert.Equal(new[]
        {
            "Car3 Car3 Car3| Owned|Play|paint", "Car0 Car0 Car0| Free|Play|paint", "Car1 Car1 Car1|500 $|Buy",
            "Car2 Car2 Car2|2 Cars|Buy", "Car3 Car3 Car3| Owned|Play|paint", "Car0 Car0 Car0| Free|Play|paint",
        }, seen);
        // Browsing closes the colour picker opened before.
        Assert.False(Shop.colorPicker.showPicker);
    }

    [Fact]
    public void BuyingTakesThePriceFromItsBalance()
    {
        Run("press Next", "press BuyButton");
        // With an empty save, the first paid car shows NotEnough instead of the buy dialog.
        Assert.True(Shop.NotEnough.activeSelf);
        Assert.False(Shop.BuyCanvas.activeSelf);

        PlayerPrefs.SetInt("TotalScore", 600);
        PlayerPrefs.SetInt("TotalPickUps", 3);
        PlayerPrefs.SetFloat("DistenceCovered", 2.5f);
        host = new Host();
        Run("press Next", "press BuyButton", "press No_Buy");
        // No_Buy leaves the car locked, and the label now reads $ 500, not the 500 $ shown while
        // browsing.
        Assert.Equal("Car1 Car1 Car1|$ 500|Buy", State());
        Assert.False(Shop.BuyCanvas.activeSelf);

        Run("press BuyButton", "press Buy_item");
        Assert.Equal("Car1 Car1 Car1| Owned|Play|paint", State());
        Run("press Next", "press BuyButton", "press Buy_item", "press Next", "press BuyButton", "press Buy_item");
        // Over the three purchases the score falls by 500, the pickups by 2 and the distance by
        // 1.5.
        Assert.Equal((100, 1, 1f), (PlayerPrefs.GetInt("TotalScore"), PlayerPrefs.GetInt("TotalPickUps"), PlayerPrefs.GetFloat("DistenceCovered")));
        Assert.All(new[] { "Car1", "Car2", "Car3" }, car => Assert.Equal(1, PlayerPrefs.GetInt(car)));
    }

    [Fact]
    public void RewardedVideoUnlocksOnlyWhenFinished()
    {
        Run("press Next", "press BuyButton", "press WatchVideo");
        // Until nextResult is set to Finished, the video leaves Car1 locked and shows no
        // NotEnough.
        Assert.Equal("Car1 Car1 Car1|$ 500|Buy", State());
        Assert.False(Shop.NotEnough.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("Car1"));

        Advertisement.nextResult = ShowResult.Finished;
        Run("press BuyButton", "press WatchVideo");
        Assert.Equal("Car1 Car1 Car1| Owned|Play|paint", State());
        Assert.Equal(1, PlayerPrefs.GetInt("Car1"));

        // No_Watch closes the offer and leaves Buy showing.
        Run("press Next", "press BuyButton", "press No_Watch");
        Assert.False(Shop.NotEnough.activeSelf);
        Assert.True(Shop.BuyButton.activeSelf);
    }

    [Fact]
    public void DriveOpensTheMissionSceneWithTheChosenCar()
    {
        PlayerPrefs.SetInt("Car2", 1);
        Run("press Next", "press Next", "press tyrePaint_btn");
        var picker = Shop.colorPicker;
        // Drive is pressed with the picker open on owned Car2, which also checks that it closes.
        var printed = Run("press PlayButton");

        Assert.Contains("ConsoliAds: ShowRewardedVideo(0)", printed);
        Assert.False(picker.showPicker);
        Assert.Equal(2, PlayerPrefs.GetInt("PlayerIndex"));
        Assert.Equal("Loading", Engine.scene);
        Assert.Equal(new[] { "Car2" }, GameController.instence.Cars.Where(c => c.activeSelf).Select(c => c.name));
        Assert.Same(GameController.instence.Cars[2], CarController.instence.gameObject);
    }
}
