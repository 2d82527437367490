/*
 * Runs a vehicle selection and unlock screen: Next and Prev step PlayerIndex through _price, show
 * one car, and set the buy, play and paint controls from balances and ownership flags kept in
 * PlayerPrefs. Each car is priced in one of three saved totals, score, pickups or distance, chosen
 * by its flags. The buy button goes through ItemShow either to the confirm panel, whose Buy_item
 * deducts the price, or to the not-enough panel, whose WatchVideo shows a rewarded ad that unlocks
 * the car on a finished result. Update animates four stat bars per car through Description, and
 * Drive saves PlayerIndex and loads the next scene. Ownership is stored as 1 under each car
 * GameObject's name.
 */
using System.Collections;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class Purchase : MonoBehaviour
{
    /// <summary>
    /// Saved distance total held as an int; PlayerPrefs keeps it as a float, and Start and Buy_item
    /// truncate it on read.
    /// </summary>
    public int TotaldistenceCoverd;
    public int TotalPickUps;
    public GameObject[] PlayerShow;
    public int[] PlayerPrice;

    #region 
    /// <summary>
    /// Index into _price of the car on show; Start sets it to 0, Next and Prev wrap it, and Drive
    /// saves it as "PlayerIndex".
    /// </summary>
    public int PlayerIndex;
    [Header("UI")]
    public GameObject BuyButton, BuyButton_main;

    public GameObject PlayButton;
    public GameObject PlayButton_main;

    public Button tyrePaint_btn;
    public Button bodyPaint_btn;
    public GameObject BuyCanvas;
    public GameObject NotEnough;
    /// <summary>
    /// Cached copy of the saved "TotalScore"; Next, Prev and Buy_item refresh it, while ItemShow
    /// uses whatever value was cached last.
    /// </summary>
    private int ScoreLevels;
    /// <summary>
    /// Ownership flag read from PlayerPrefs under the current car's GameObject name: 1 means owned,
    /// and a key that was never set reads as 0.
    /// </summary>
    public int PlayerPurchased;

    public AudioClip Sound_Touch;

    public Text price_Text;
    public Text TotalScore_text;
    public Text TotalPickUps_text;
    public Text TotalDistenceCoverd_Text;
    public Text mainTotalScore_txt;
    public Text mainTotalPickups_txt;
    public Text mainTotalDistence_txt;

    private MainMenu _mainMenue;
    public ColorPicker colorPicker;

    /// <summary>
    /// One entry per selectable car; its length bounds the wrapping of PlayerIndex, and entry 0 is
    /// treated as free.
    /// </summary>
    public PlayerPriceDescription[] _price = new PlayerPriceDescription[3];
    /// <summary>
    /// Price record for one car. PlayerPrice is compared against the score, pickup or distance
    /// total picked by the isPrice, isPickUp and isDistence flags; each flag that is set runs its
    /// own check, so setting more than one applies the checks one after another.
    /// </summary>
    [System.Serializable]
    public class PlayerPriceDescription
    {
        public GameObject car;
        public int PlayerPrice;
        public bool isPrice;
        public bool isPickUp;
        public bool isDistence;
        public priceTypes priceEnumObj;
        private void Start()
        {
        }
        public enum priceTypes
        {
            price,
            pickup,
            distence,
        }
    }

    #endregion

    #region Performance

    public Image acc_bar, handling_bar, topspeed_bar, nitro_bar;
    /// <summary>
    /// Lerp factor shared by all four stat bars; Description adds frame time to it and
    /// reset_Disctriptions zeroes it, so the bars animate again after each car change.
    /// </summary>
    private float fillratio = 0f;
    /// <summary>
    /// Resets the time scale, loads the three saved totals into fields and labels, labels car 0 as
    /// free and shows it, and finds the MainMenu that Next and Prev forward to. _price needs at
    /// least one entry with a car assigned.
    /// </summary>
    private void Start()
    {
        Time.timeScale=1;
        PlayerIndex=0;
        ScoreLevels = PlayerPrefs.GetInt("TotalScore");
        // The cast drops the fraction, so a saved 12.9 shows as "12 KM".
        TotaldistenceCoverd = (int) PlayerPrefs.GetFloat("DistenceCovered");
        TotalPickUps = PlayerPrefs.GetInt("TotalPickUps");
        price_Text.text = "Free";
        TotalPickUps_text.text = TotalPickUps.ToString();
        mainTotalPickups_txt.text = TotalPickUps.ToString();
        TotalDistenceCoverd_Text.text = TotaldistenceCoverd + " KM";
        mainTotalDistence_txt.text = TotaldistenceCoverd + " KM";

        TotalScore_text.text = ScoreLevels.ToString();
        mainTotalScore_txt.text = ScoreLevels.ToString();
        _price[PlayerIndex].car.SetActive(true);
        _mainMenue = FindObjectOfType(typeof(MainMenu)) as MainMenu;

    }
    /// <summary>
    /// Picks the acceleration target for the current car and calls Description while the bar is
    /// still growing; the handling, top speed and nitro targets are the same for every car. Because
    /// &amp;&amp; binds tighter than ||, the fillAmount test joins only the last index in each
    /// list, so the other listed indices call Description every frame. Indices not listed leave the
    /// bars as they are.
    /// </summary>
    private void Update() {
        #region after_main_change
        // Once fillratio reaches 1, Lerp returns exactly 0.2 and this test stops further calls
        // until a car change resets the bars.
        if (PlayerIndex==0 && acc_bar.fillAmount!=0.2f) {
            Description(0.2f, 0.3f, 0.4f, 0.5f);
        }
        if (PlayerIndex==1 
            || PlayerIndex==5
            || PlayerIndex==11
            || PlayerIndex==15
            || PlayerIndex==19 && acc_bar.fillAmount!=0.3f) {
            Description(0.3f, 0.3f, 0.4f, 0.5f);
        }
        if (PlayerIndex==2 
            || PlayerIndex==6
            || PlayerIndex==10
            || PlayerIndex==14
            || PlayerIndex==20 && acc_bar.fillAmount!=0.4f) {
            Description(0.4f, 0.3f, 0.4f, 0.5f);
        }
        if (PlayerIndex==3 
            || PlayerIndex==8
            || PlayerIndex==13
            || PlayerIndex==17
            || PlayerIndex==7 && acc_bar.fillAmount!=0.5f) {
            Description(0.5f, 0.3f, 0.4f, 0.5f);
        }
        if (PlayerIndex==4 
            || PlayerIndex==12
            || PlayerIndex==16
            || PlayerIndex==18
            || PlayerIndex==9 && acc_bar.fillAmount!=0.8f) {
            Description(0.8f, 0.3f, 0.4f, 0.5f);
        }
        #endregion
    }
    #endregion

    #region "Playsound"
    /// <summary>
    /// Plays the touch clip as a one-shot at this object's position; Next, Prev and the panel
    /// handlers call it.
    /// </summary>
    public void PlaySound()
    {
        AudioSource.PlayClipAtPoint(Sound_Touch, transform.position);
    }
    #endregion

    #region Button_Functionalities
    /// <summary>
    /// Hides the current car, advances PlayerIndex with wrap to 0, shows the new car, and sets the
    /// buy, play and paint controls and the price label from the saved balance and ownership flag.
    /// MainMenu is told first, and the stat bars are reset so Update animates them afresh.
    /// </summary>
    public void Next()
    {
        colorPicker.showPicker=false;
        _mainMenue.NextVehicle();
        reset_Disctriptions();
        PlaySound();
        _price[PlayerIndex].car.SetActive(false);
        PlayerIndex += 1;
        // Wraps past the last entry: with three entries, index 2 goes to 0.
        if (PlayerIndex > _price.Length - 1) 
        {
            PlayerIndex = 0;
        }
        // Car 0 is free: buy hidden, play and painting enabled. The price checks below all require
        // PlayerIndex > 0, so they leave this state alone.
        if (PlayerIndex == 0)
        {
            BuyButton.SetActive(false);
            BuyButton_main.SetActive(false);
            PaintEnable(true);
            PlayButton.SetActive(true);
            PlayButton_main.SetActive(true);
            price_Text.text = " Free";
        }
        _price[PlayerIndex].car.SetActive(true);
        ScoreLevels = PlayerPrefs.GetInt("TotalScore");
        // Ownership is keyed by the car's GameObject name, so each car needs a distinct name.
        PlayerPurchased = PlayerPrefs.GetInt(_price[PlayerIndex].car.name);
        // An unowned car gets the buy button and has painting disabled whether or not the balance
        // is enough; the two branches differ only in label format. For a price of 500, a score of
        // 800 shows "$ 500" and a score of 300 shows "500 $". A score exactly equal to the price
        // matches neither test and leaves the controls as they were.
        if(_price[PlayerIndex].isPrice){
            if (ScoreLevels > _price[PlayerIndex].PlayerPrice && PlayerIndex > 0)
                {
                    if(PlayerPurchased == 0)
                    {
                        BuyButton.SetActive(true);
                        BuyButton_main.SetActive(true);
                        PaintEnable(false);
                        PlayButton.SetActive(false);
                        PlayButton_main.SetActive(false);
                        price_Text.text = "$ "+_price[PlayerIndex].PlayerPrice.ToString();
                    }
                    if(PlayerPurchased == 1)
                    {
                        BuyButton.SetActive(false);
                        BuyButton_main.SetActive(false);
                        PaintEnable(true);
                        PlayButton.SetActive(true);
                        PlayButton_main.SetActive(true);
                        price_Text.text = " Owned";
                    }
                }
                if (ScoreLevels < _price[PlayerIndex].PlayerPrice && PlayerIndex > 0)
                {
                    if(PlayerPurchased == 0)
                    {
                        BuyButton.SetActive(true);
                        BuyButton_main.SetActive(true);
                        PaintEnable(false);
                        PlayButton.SetActive(false);
                        PlayButton_main.SetActive(false);
                        price_Text.text = _price[PlayerIndex].PlayerPrice + " $";
                    }
                    if(PlayerPurchased == 1)
                    {
                        BuyButton.SetActive(false);
                        BuyButton_main.SetActive(false);
                        PaintEnable(true);
                        PlayButton.SetActive(true);
                        PlayButton_main.SetActive(true);
                        price_Text.text = " Owned";
                    }
                
                }
        }
        // Pickup-priced cars show the count followed by " Cars", e.g. "40 Cars" for a price of 40.
        if(_price[PlayerIndex].isPickUp){
            if (TotalPickUps > _price[PlayerIndex].PlayerPrice && PlayerIndex > 0)
                {
                    if(PlayerPurchased == 0)
                    {
                        BuyButton.SetActive(true);
                        BuyButton_main.SetActive(true);
                        PaintEnable(false);
                        PlayButton.SetActive(false);
                        PlayButton_main.SetActive(false);
                        price_Text.text = _price[PlayerIndex].PlayerPrice + " Cars";
                    }
                    if(PlayerPurchased == 1)
                    {
                        BuyButton.SetActive(false);
                        BuyButton_main.SetActive(false);
                        PaintEnable(true);
                        PlayButton.SetActive(true);
                        PlayButton_main.SetActive(true);
                        price_Text.text = " Owned";
                    }
                }
                if (TotalPickUps < _price[PlayerIndex].PlayerPrice && PlayerIndex > 0)
                {
                    if(PlayerPurchased == 0)
                    {
                        BuyButton.SetActive(true);
                        BuyButton_main.SetActive(true);
                        PaintEnable(false);
                        PlayButton.SetActive(false);
                        PlayButton_main.SetActive(false);
                        price_Text.text = _price[PlayerIndex].PlayerPrice + " Cars";
                    }
                    if(PlayerPurchased == 1)
                    {
                        BuyButton.SetActive(false);
                        BuyButton_main.SetActive(false);
                        PaintEnable(true);
                        PlayButton.SetActive(true);
                        PlayButton_main.SetActive(true);
                        price_Text.text = " Free";
                    }
                
                }
        }
        // Distance-priced cars compare the truncated distance total with the price and label it in
        // kilometres, e.g. "250 KM".
        if(_price[PlayerIndex].isDistence){
            if (TotaldistenceCoverd > _price[PlayerIndex].PlayerPrice && PlayerIndex > 0)
                {
                    if(PlayerPurchased == 0)
                    {
                        BuyButton.SetActive(true);
                        BuyButton_main.SetActive(true);
                        PaintEnable(false);
                        PlayButton.SetActive(false);
                        PlayButton_main.SetActive(false);
                        price_Text.text = _price[PlayerIndex].PlayerPrice.ToString() + " KM";
                    }
                    if(PlayerPurchased == 1)
                    {
                        BuyButton.SetActive(false);
                        BuyButton_main.SetActive(false);
                        PaintEnable(true);
                        PlayButton.SetActive(true);
                        PlayButton_main.SetActive(true);
                        price_Text.text = " Owned";
                    }
                }
                if (TotaldistenceCoverd < _price[PlayerIndex].PlayerPrice && PlayerIndex > 0)
                {
                    if(PlayerPurchased == 0)
                    {
                        BuyButton.SetActive(true);
                        BuyButton_main.SetActive(true);
                        PaintEnable(false);
                        PlayButton.SetActive(false);
                        PlayButton_main.SetActive(false);
                        price_Text.text = _price[PlayerIndex].PlayerPrice.ToString()+" KM";
                    }
                    if(PlayerPurchased == 1)
                    {
                        BuyButton.SetActive(false);
                        BuyButton_main.SetActive(false);
                        PaintEnable(true);
                        PlayButton.SetActive(true);
                        PlayButton_main.SetActive(true);
                        price_Text.text = " Owned";
                    }
                
                }
        }
        
    }


    /// <summary>
    /// Mirror of Next stepping backwards, with wrap from 0 to the last entry; car 0 is labelled "
    /// Owned" here rather than " Free".
    /// </summary>
    public void Prev()
    {
        colorPicker.showPicker=false;
        _mainMenue.PreviousVehicle();
        reset_Disctriptions();
        PlaySound();
        _price[PlayerIndex].car.SetActive(false);

        PlayerIndex -= 1;

        if (PlayerIndex < 0) 
        {
            // With three entries, stepping back from 0 lands on index 2.
            PlayerIndex = _price.Length - 1;
        }
        if (PlayerIndex == 0)
        {
            BuyButton.SetActive(false);
            BuyButton_main.SetActive(false);
            PaintEnable(true);
            PlayButton.SetActive(true);
            PlayButton_main.SetActive(true);
            price_Text.text = " Owned";
        }
        _price[PlayerIndex].car.SetActive(true);
        ScoreLevels = PlayerPrefs.GetInt("TotalScore");
        PlayerPurchased = PlayerPrefs.GetInt(_price[PlayerIndex].car.name);
        // Both score branches here label a price of 500 as "500 $".
        if(_price[PlayerIndex].isPrice){
                if (ScoreLevels > _price[PlayerIndex].PlayerPrice && PlayerIndex > 0)
                {
                    if(PlayerPurchased == 0)
                    {
                        BuyButton.SetActive(true);
                        BuyButton_main.SetActive(true);
                        PaintEnable(false);
                        PlayButton.SetActive(false);
                        PlayButton_main.SetActive(false);
                        price_Text.text = _price[PlayerIndex].PlayerPrice + " $";
                    }
                    if(PlayerPurchased == 1)
                    {
                        BuyButton.SetActive(false);
                        BuyButton_main.SetActive(false);
                        PaintEnable(true);
                        PlayButton.SetActive(true);
                        PlayButton_main.SetActive(true);
                        price_Text.text = " Owned";
                    }
                }
                if (ScoreLevels < _price[PlayerIndex].PlayerPrice && PlayerIndex > 0)
                {
                    if(PlayerPurchased == 0)
                    {
                        BuyButton.SetActive(true);
                        BuyButton_main.SetActive(true);
                        PaintEnable(false);
                        PlayButton.SetActive(false);
                        PlayButton_main.SetActive(false);
                        price_Text.text = _price[PlayerIndex].PlayerPrice + " $";
                    }
                    if(PlayerPurchased == 1)
                    {
                        BuyButton.SetActive(false);
                        BuyButton_main.SetActive(false);
                        PaintEnable(true);
                        PlayButton.SetActive(true);
                        PlayButton_main.SetActive(true);
                        price_Text.text = " Owned";
                    }
                
                }
        }
        if(_price[PlayerIndex].isPickUp){
                if (TotalPickUps > _price[PlayerIndex].PlayerPrice && PlayerIndex > 0)
                {
                    if(PlayerPurchased == 0)
                    {
                        BuyButton.SetActive(true);
                        BuyButton_main.SetActive(true);
                        PaintEnable(false);
                        PlayButton.SetActive(false);
                        PlayButton_main.SetActive(false);
                        price_Text.text = _price[PlayerIndex].PlayerPrice + " Cars";
                    }
                    if(PlayerPurchased == 1)
                    {
                        BuyButton.SetActive(false);
                        BuyButton_main.SetActive(false);
                        PaintEnable(true);
                        PlayButton.SetActive(true);
                        PlayButton_main.SetActive(true);
                        price_Text.text = " Owned";
                    }
                }
                if (TotalPickUps < _price[PlayerIndex].PlayerPrice && PlayerIndex > 0)
                {
                    if(PlayerPurchased == 0)
                    {
                        BuyButton.SetActive(true);
                        BuyButton_main.SetActive(true);
                        PaintEnable(false);
                        PlayButton.SetActive(false);
                        PlayButton_main.SetActive(false);
                        price_Text.text = _price[PlayerIndex].PlayerPrice + " Cars";
                    }
                    if(PlayerPurchased == 1)
                    {
                        BuyButton.SetActive(false);
                        BuyButton_main.SetActive(false);
                        PaintEnable(true);
                        PlayButton.SetActive(true);
                        PlayButton_main.SetActive(true);
                        price_Text.text = " Owned";
                    }
                
                }
        }
        if(_price[PlayerIndex].isDistence){
            if (TotaldistenceCoverd > _price[PlayerIndex].PlayerPrice && PlayerIndex > 0)
                {
                    if(PlayerPurchased == 0)
                    {
                        BuyButton.SetActive(true);
                        BuyButton_main.SetActive(true);
                        PaintEnable(false);
                        PlayButton.SetActive(false);
                        PlayButton_main.SetActive(false);
                        price_Text.text = _price[PlayerIndex].PlayerPrice.ToString() + " KM";
                    }
                    if(PlayerPurchased == 1)
                    {
                        BuyButton.SetActive(false);
                        BuyButton_main.SetActive(false);
                        PaintEnable(true);
                        PlayButton.SetActive(true);
                        PlayButton_main.SetActive(true);
                        price_Text.text = " Owned";
                    }
                }
                if (TotaldistenceCoverd < _price[PlayerIndex].PlayerPrice && PlayerIndex > 0)
                {
                    if(PlayerPurchased == 0)
                    {
                        BuyButton.SetActive(true);
                        BuyButton_main.SetActive(true);
                        PaintEnable(false);
                        PlayButton.SetActive(false);
                        PlayButton_main.SetActive(false);
                        price_Text.text = _price[PlayerIndex].PlayerPrice.ToString() + " KM";
                    }
                    if(PlayerPurchased == 1)
                    {
                        BuyButton.SetActive(false);
                        BuyButton_main.SetActive(false);
                        PaintEnable(true);
                        PlayButton.SetActive(true);
                        PlayButton_main.SetActive(true);
                        price_Text.text = " Owned";
                    }
                
                }
        }
    }

    /// <summary>
    /// Handler for the buy button: opens the confirm panel (BuyCanvas) when the balance exceeds the
    /// price, or the NotEnough panel when it is lower, hiding the buy buttons in either case. It
    /// compares the cached ScoreLevels, TotalPickUps and TotaldistenceCoverd, so a balance equal to
    /// the price opens neither panel, and car 0 opens nothing.
    /// </summary>
    public void ItemShow()
    {
        print("item show");
        PlaySound();
        if(_price[PlayerIndex].isPrice){
            if (ScoreLevels > _price[PlayerIndex].PlayerPrice && PlayerIndex > 0)
            {
                BuyCanvas.SetActive(true);
                BuyButton.SetActive(false);
                BuyButton_main.SetActive(false);
                PaintEnable(true);
            }
            if (ScoreLevels < _price[PlayerIndex].PlayerPrice && PlayerIndex > 0)
            {
                NotEnough.SetActive(true);
                BuyButton.SetActive(false);
                BuyButton_main.SetActive(false);
                PaintEnable(true);
            }
        }
         if(_price[PlayerIndex].isPickUp){
            if (TotalPickUps > _price[PlayerIndex].PlayerPrice && PlayerIndex > 0)
            {
                BuyCanvas.SetActive(true);
                BuyButton.SetActive(false);
                BuyButton_main.SetActive(false);
                PaintEnable(true);
            }
            if (TotalPickUps < _price[PlayerIndex].PlayerPrice && PlayerIndex > 0)
            {
                NotEnough.SetActive(true);
                BuyButton.SetActive(false);
                BuyButton_main.SetActive(false);
                PaintEnable(true);
            }
        }
        if(_price[PlayerIndex].isDistence){
             if (TotaldistenceCoverd > _price[PlayerIndex].PlayerPrice && PlayerIndex > 0)
            {
                BuyCanvas.SetActive(true);
                BuyButton.SetActive(false);
                BuyButton_main.SetActive(false);
                PaintEnable(true);
            }
            if (TotaldistenceCoverd < _price[PlayerIndex].PlayerPrice && PlayerIndex > 0)
            {
                NotEnough.SetActive(true);
                BuyButton.SetActive(false);
                BuyButton_main.SetActive(false);
                PaintEnable(true);
            }
        }
        
        
    }
    /// <summary>
    /// Confirm action from BuyCanvas: subtracts the price from the currency chosen by the flags,
    /// writes the result to PlayerPrefs, reloads the field and marks the car owned. It does not
    /// check the balance itself; ItemShow opens BuyCanvas only when the balance exceeds the price.
    /// For a score of 800 and a price of 500, the saved score becomes 300.
    /// </summary>
    public void Buy_item()
    {
        PlaySound();
        ScoreLevels = PlayerPrefs.GetInt("TotalScore");
        if (_price[PlayerIndex].isPrice)
        {
            PlayerPrefs.SetInt("TotalScore", ScoreLevels - _price[PlayerIndex].PlayerPrice);
            ScoreLevels=PlayerPrefs.GetInt("TotalScore");
        }
        if(_price[PlayerIndex].isPickUp){
            // Uses the TotalPickUps field as loaded in Start or by an earlier purchase, not a
            // fresh PlayerPrefs read.
            PlayerPrefs.SetInt("TotalPickUps", TotalPickUps - _price[PlayerIndex].PlayerPrice);
            TotalPickUps=PlayerPrefs.GetInt("TotalPickUps");
        }
        if(_price[PlayerIndex].isDistence){
            // Distance is written back as a float and read back truncated, as in Start.
            PlayerPrefs.SetFloat("DistenceCovered", TotaldistenceCoverd - _price[PlayerIndex].PlayerPrice);
            TotaldistenceCoverd= (int)PlayerPrefs.GetFloat("DistenceCovered");
        }
        // Next and Prev read this flag to show Play instead of Buy for this car.
        PlayerPrefs.SetInt(_price[PlayerIndex].car.name, 1);
        PlayerPurchased = PlayerPrefs.GetInt(_price[PlayerIndex].car.name);
        BuyCanvas.SetActive(false);
        PlayButton.SetActive(true);
        PlayButton_main.SetActive(true);
        price_Text.text = " Owned";
    }
    /// <summary>
    /// Cancels the confirm panel and restores the buy button, labelling the price in "$ " form
    /// whatever currency the car uses.
    /// </summary>
    public void No_Buy()
    {
        PlaySound();
        BuyButton.SetActive(true);
        BuyButton_main.SetActive(true);
        PaintEnable(false);
        BuyCanvas.SetActive(false);
        price_Text.text = "$ "+_price[PlayerIndex].PlayerPrice.ToString();
    }

    /// <summary>
    /// Offers a rewarded ad from the NotEnough panel; the outcome arrives later through
    /// AdCallbackhanler.
    /// </summary>
    public void WatchVideo()
    {
        PlaySound();
        ShowAd();
    }
    /// <summary>
    /// Closes the NotEnough panel and returns to the buy state with painting disabled.
    /// </summary>
    public void No_Watch()
    {
        PlaySound();
        NotEnough.SetActive(false);
        BuyButton.SetActive(true);
        BuyButton_main.SetActive(true);
        PaintEnable(false);
    }
    public void HomeButton()
    {
        PlaySound();
    }
    #endregion

    #region ad
    /// <summary>
    /// Unlocks the current car without touching any balance and closes the NotEnough panel.
    /// </summary>
    public void ifVideoWatched()
    {
         PlayerPrefs.SetInt(_price[PlayerIndex].car.name , 1);
         PlayerPurchased= PlayerPrefs.GetInt(_price[PlayerIndex].car.name);
         NotEnough.SetActive(false);
         PlayButton.SetActive(true);
         PlayButton_main.SetActive(true);
         price_Text.text = " Owned";
    }
    /// <summary>
    /// Writes 0 under the car's name, so the car stays locked, and returns the screen to its buy
    /// state.
    /// </summary>
    public void ifVideoNotWatched()
    {
        PlayerPrefs.SetInt(_price[PlayerIndex].car.name , 0);
        PlayerPurchased = PlayerPrefs.GetInt(_price[PlayerIndex].car.name);
        NotEnough.SetActive(false);
        PlayButton.SetActive(false);
        PlayButton_main.SetActive(false);
        BuyButton.SetActive(true);
        BuyButton_main.SetActive(true);
        PaintEnable(false);
        price_Text.text = "$ "+_price[PlayerIndex].PlayerPrice.ToString();
    }
    #endregion
    
    /// <summary>
    /// Animates the four stat bars toward their targets. Each call zeroes the bars, adds the
    /// smoothed frame time to fillratio and sets each bar to Lerp(0, target, fillratio); Lerp
    /// clamps the factor to 1, so the bars reach their targets after about a second of calls.
    /// Example: a target of 0.4 with fillratio 0.5 gives 0.2.
    /// </summary>
    public void Description(float acc, float handling, float topspeed, float nitro)
    {
        acc_bar.fillAmount = 0;
        handling_bar.fillAmount = 0;
        topspeed_bar.fillAmount = 0;
        nitro_bar.fillAmount = 0;
        fillratio+= Time.smoothDeltaTime;
        acc_bar.fillAmount = Mathf.Lerp(0, acc, fillratio);
        handling_bar.fillAmount= Mathf.Lerp(0,handling,fillratio);
        topspeed_bar.fillAmount = Mathf.Lerp(0, topspeed, fillratio);
        nitro_bar.fillAmount = Mathf.Lerp(0, nitro, fillratio);

    }
    /// <summary>
    /// Next and Prev call this so that Description starts a new animation from 0.
    /// </summary>
    public void reset_Disctriptions()
    {
        acc_bar.fillAmount = 0;
        handling_bar.fillAmount= 0;
        topspeed_bar.fillAmount= 0;
        nitro_bar.fillAmount= 0;
        fillratio=0;
    }
    IEnumerator Specification_Cor(float _time)
    {
        yield return new WaitForSeconds(_time);
    }

    /// <summary>
    /// Shows a rewarded ad in the given placement and routes the result to AdCallbackhanler. If the
    /// placement is not ready, nothing is shown and no callback runs, so the NotEnough panel stays
    /// open.
    /// </summary>
    public void ShowAd(string zone="rewardedVideo")
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = AdCallbackhanler;
        #region Advertisement
        if(Advertisement.IsReady(zone))
        {
            Advertisement.Show(zone, options);
        }
        #endregion
    }
    /// <summary>
    /// Finished unlocks the car; Skipped and Failed keep it locked. Any other result is ignored.
    /// </summary>
    private void AdCallbackhanler(ShowResult result)
    {
        switch(result)
        {
            case ShowResult.Finished:
                ifVideoWatched();
                break;
            case ShowResult.Skipped:
                Debug.Log("Ad Skipped");
                ifVideoNotWatched();
                break;
            case ShowResult.Failed:
                Debug.Log("Ad failed");
                ifVideoNotWatched();
                break;
        }
    }
    /// <summary>
    /// Requests and shows a rewarded ad in slot 0, hides the colour picker, loads the "Loading"
    /// scene and saves PlayerIndex for it. LoadScene does not replace the current scene before this
    /// method returns, so the save after it still runs.
    /// </summary>
    public void Drive()
    {
        ConsoliAds.Instance.LoadRewarded(0);
        ConsoliAds.Instance.ShowRewardedVideo(0);
        colorPicker.showPicker=false;
        SceneManager.LoadScene("Loading");
        PlayerPrefs.SetInt("PlayerIndex" , PlayerIndex);
    }
    /// <summary>
    /// Enables or disables both paint buttons together; unowned cars get false so they cannot be
    /// painted before purchase.
    /// </summary>
    private void PaintEnable(bool status){
        tyrePaint_btn.interactable = status;
        bodyPaint_btn.interactable = status;
    }
}
