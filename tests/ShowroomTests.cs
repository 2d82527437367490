using System.Linq;
using UnityEngine;
using Xunit;

public class ShowroomTests : Session
{
    static Purchase Shop => (Purchase)Object.FindObjectOfType(typeof(Purchase));

    [Fact]
    public void S1_ShowroomOpensWithSavedBalancesAndCarZero()
    {
        PlayerPrefs.SetInt("TotalScore", 1200);
        PlayerPrefs.SetInt("TotalPickUps", 4);
        PlayerPrefs.SetFloat("DistenceCovered", 3.7f);
        host = new Host();
        Run("wait 1");

        var p = Shop;
        Assert.Equal(new[] { "1200", "4", "3 KM" }, new[] { p.TotalScore_text.text, p.TotalPickUps_text.text, p.TotalDistenceCoverd_Text.text });
        Assert.Equal(new[] { "1200", "4", "3 KM" }, new[] { p.mainTotalScore_txt.text, p.mainTotalPickups_txt.text, p.mainTotalDistence_txt.text });
        Assert.Equal("Free", p.price_Text.text);
        Assert.Equal(new[] { "Car0" }, p._price.Where(x => x.car.activeSelf).Select(x => x.car.name));
        Assert.True(p.PlayButton.activeSelf && p.PlayButton_main.activeSelf && !p.BuyButton.activeSelf);
        Assert.Equal(new[] { 0.2f, 0.3f, 0.4f, 0.5f }, new[] { p.acc_bar, p.handling_bar, p.topspeed_bar, p.nitro_bar }.Select(b => b.fillAmount));
    }
}
