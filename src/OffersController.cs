/*
 * Runs the timed unique offer and the ad-disable offer. It fills both offer windows from localized
 * text and store prices, and starts their purchases through the Purchaser. A unique offer's type
 * and start time are kept in GC.Data and saved, so Init recomputes the time left in its
 * twelve-hour window and shows the notification. Update counts AvailableOfferTimer down each
 * frame, refreshes the countdown text once per displayed second, and clears the offer when time
 * runs out. Init must run first, since most methods use GC.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class OffersController : MonoBehaviour
{
    public GameObject UniqueOfferWindowGO;
    public GameObject AdOfferWindowGO;
    private GameController GC;
    /// <summary>
    /// Index of the active unique offer type, or -1 when there is none. It is also the position
    /// passed to the purchaser's unique offer list.
    /// </summary>
    private int CurrentAvailableOffer;
    /// <summary>
    /// Seconds left on the active offer. Update does nothing while this is zero or less.
    /// </summary>
    private float AvailableOfferTimer;

    /// <summary>
    /// Timer label of the open unique offer window. It is null while the window is closed, so
    /// UpdateTimers then updates only the notification.
    /// </summary>
    private Text ActiveOfferWindowTimer;

    public void Init(GameController _gc) {
        GC = _gc;
        InitializeAvailableUniqueOffer();
    }

    /// <summary>
    /// Every label is found by its child name under Background, so the window hierarchy must keep
    /// these exact names. Find returns null for a missing child, and the GetComponent call after it
    /// would then throw.
    /// </summary>
    public void ShowUniqueOfferWindow(UniqueOfferType _type) {
        GC.UIControl.SetMenuMode(MenuMode.None);

        Transform bg = UniqueOfferWindowGO.transform.Find("Background");
        Transform top = bg.Find("Top");
        Transform bot = bg.Find("Bottom");
        Transform pb = bg.Find("PriceBlock");
        Transform info = bg.Find("Info");

        Text title = top.Find("OfferTitleLabel").gameObject.GetComponent<Text>();
        Text OfferName = top.Find("OfferName").gameObject.GetComponent<Text>();
        Text OfferTimer = top.Find("OfferTimer").gameObject.GetComponent<Text>();
        // Stored so that UpdateTimers, called below and on each whole-second change in Update,
        // writes the countdown into this window.
        ActiveOfferWindowTimer = OfferTimer;

        Text PriceTitle = pb.Find("PriceLabel").gameObject.GetComponent<Text>();
        Text PriceValue = pb.Find("PriceValue").gameObject.GetComponent<Text>();
        Text PriceInfo = pb.Find("Profitlabel").gameObject.GetComponent<Text>();
        Image OfferImage = bg.Find("Image").gameObject.GetComponent<Image>();

        Text[] infos = new Text[8] { info.Find("CarBlock").Find("Label").gameObject.GetComponent<Text>(),
            info.Find("CarBlock").Find("Value").gameObject.GetComponent<Text>(),
            info.Find("TicketBlock").Find("Label").gameObject.GetComponent<Text>(),
            info.Find("TicketBlock").Find("Value").gameObject.GetComponent<Text>(),
            info.Find("MoneyOrDLCBlock").Find("Label").gameObject.GetComponent<Text>(),
            info.Find("MoneyOrDLCBlock").Find("Value").gameObject.GetComponent<Text>(),
            info.Find("AdditionalInfo").Find("1Line").gameObject.GetComponent<Text>(),
            info.Find("AdditionalInfo").Find("2Line").gameObject.GetComponent<Text>() };


        Text lb = bot.Find("LaterButton").Find("Text").gameObject.GetComponent<Text>();
        Text bb = bot.Find("BuyButton").Find("Text").gameObject.GetComponent<Text>();

        title.text = Localiz.Dict["Uoffer_Title"].ToUpper();
        // Uoffer_Names is a comma-separated list indexed by the enum value, so its entries must
        // follow the UniqueOfferType order.
        OfferName.text = Localiz.Dict["Uoffer_Names"].Split(',')[(int)_type].ToUpper();
        infos[0].text = Localiz.Dict["Uoffer_CarLabel"].ToUpper();
        infos[2].text = Localiz.Dict["Uoffer_Tickets" + (int)_type].ToUpper();
        infos[3].text = Localiz.Dict["Uoffer_Tickets_Shared"];
        infos[5].text = Localiz.Dict["Uoffer_Money_Shared"];
        infos[6].text = Localiz.Dict["Uoffer_AdAndOffline"].ToUpper();

        string imgPath = string.Empty;

        // Only these three types set the car text, image and second info line. Professional also
        // overwrites infos[5], replacing the shared money text with DLC info.
        switch (_type)
        { 
            case UniqueOfferType.Starter:
                // The starter offer uses one car text and image for English and another for every
                // other language.
                if (Localiz.Lang == Language.English)
                {
                    infos[1].text = Localiz.Dict["UoffeCar1"];
                    imgPath = "offer_starter_eng";
                }
                else
                {
                    infos[1].text = Localiz.Dict["UoffeCar0"];
                    imgPath = "offer_starter_rus";
                }
                infos[4].text = Localiz.Dict["Uoffer_Money0"];
                infos[7].text = string.Empty;
                break;
            case UniqueOfferType.Amateur:
                infos[4].text = Localiz.Dict["Uoffer_Money2"];
                infos[1].text = Localiz.Dict["UoffeCar2"];
                infos[7].text = Localiz.Dict["Uoffer_AddTo2"].ToUpper();
                imgPath = "offer_amateur";
                break;
            case UniqueOfferType.Professional:
                infos[1].text = Localiz.Dict["UoffeCar3"];
                infos[4].text = Localiz.Dict["Uoffer_DLCTitle"];
                infos[5].text = Localiz.Dict["Uoffer_DLCInfo"];
                infos[7].text = Localiz.Dict["Uoffer_AddTo3"].ToUpper();
                imgPath = "offer_profi";
                break;
        }

        PriceTitle.text = Localiz.Dict["UofferPriceTitle"];
        PriceInfo.text = Localiz.Dict["UofferProfitTitle"];
        // The price comes from the store by product ID. It is an empty string while the store is
        // not initialized or the ID is unknown to it.
        string offerID = ShopInfo.GetPurchaserComp().GetInAppData(EShopSection.UOffers, (int)_type).ID;
        PriceValue.text = ShopInfo.GetPurchaserComp().GetPriceByID(offerID);
        OfferImage.sprite = (Sprite)Resources.Load(imgPath, typeof(Sprite));
        lb.text = Localiz.Dict["Uoffer_Buttons"].Split(',')[0].ToUpper();
        bb.text = Localiz.Dict["Uoffer_Buttons"].Split(',')[1].ToUpper();


        // Fills the timer label at once instead of waiting for the next whole-second change in
        // Update.
        UpdateTimers();

        UniqueOfferWindowGO.SetActiveRecursively(true);
    }

    public void AcceptUniqueOfferWindow() {
        // The purchase ID and type are recorded on ShopInfo before buying, because
        // Purchaser.ProcessPurchase only calls ShopInfo.PurchaseComplete and passes no product
        // details.
        ShopInfo.CurrentPurchaseID = CurrentAvailableOffer;
        ShopInfo.CurrentPurchaseType = EPurchaseType.UniqueOffers;
        // Type 3 indexes the fourth list built in Purchaser.StartInit, which holds the offer
        // products. Sale is false, and those products have no sale variant.
        ShopInfo.GetPurchaserComp().BuyPurchaseN(3, CurrentAvailableOffer, false);       
    }

    public void CloseUniqueOfferWindow() {
        GC.UIControl.EnableCarMenuMode();
        UniqueOfferWindowGO.SetActive(false);
        // Clearing the label stops UpdateTimers from writing to the hidden window, while the
        // notification countdown keeps running.
        ActiveOfferWindowTimer = null;
    }

    private void InitializeAvailableUniqueOffer() {
        // Offers last 43200 seconds. If an offer was stored 3600 seconds ago, _t is 3600 and 39600
        // seconds remain, shown as 11:00:00. Once more than 43200 seconds have passed, the stored
        // offer is cleared and saved.
        float TimerConst = 12 * 3600; // 12h

        if (GC.Data.CurrentUniqueOfferID != -1)
        {
            float _t = GetCurrentTimeValue() - GC.Data.CurrentUniquerOfferDate;

            if (_t > TimerConst)
            {
                DisableUniqueOffer();
            }
            else
            {
                CurrentAvailableOffer = GC.Data.CurrentUniqueOfferID;
                AvailableOfferTimer = TimerConst - _t;
                GC.UIControl.ShowUOfferNotification();
                UpdateTimers();
            }
        }
        else {
            CurrentAvailableOffer = -1;
        }
    }

    public bool isOfferAvailable() {
        return CurrentAvailableOffer != -1;
    }

    public void OpenCurrentOfferFromNotification() {
        ShowUniqueOfferWindow((UniqueOfferType)CurrentAvailableOffer);
    }

    /// <summary>
    /// The ID and start time are stored first, so the following InitializeAvailableUniqueOffer sees
    /// an elapsed time near zero. It then sets the full twelve-hour timer and shows the
    /// notification before the window opens.
    /// </summary>
    public void ActivateUniqueOffer(UniqueOfferType _type) {
        GC.Data.CurrentUniqueOfferID = (int)_type;
        GC.Data.CurrentUniquerOfferDate = GetCurrentTimeValue();

        InitializeAvailableUniqueOffer();
        ShowUniqueOfferWindow(_type);
        GC.SaveData();
    }

    /// <summary>
    /// Resets both the saved ID and the in-memory state. The saved start date is left as it is, but
    /// it is ignored while the ID is -1.
    /// </summary>
    public void DisableUniqueOffer() {
        GC.Data.CurrentUniqueOfferID = -1;
        CurrentAvailableOffer = -1;
        AvailableOfferTimer = 0;
        GC.SaveData();
        GC.UIControl.HideUOfferNotification();
    }

    /// <summary>
    /// Returns whole seconds of local time since a fixed epoch, truncated to int and returned as
    /// float. The same scale stamps an offer's start and measures elapsed time.
    /// </summary>
    public float GetCurrentTimeValue() {
        TimeSpan st = DateTime.Now - new DateTime(2000, 01, 01);
        int ticks = (int)st.TotalSeconds;

        return ticks;
    }

    private void UpdateTimers() {

        // Rounding up means 0.4 seconds left still shows 00:00:01. For example, 3725.4 becomes
        // 3726, which splits into 1 hour, 2 minutes and 6 seconds, giving 01:02:06.
        int time = Mathf.CeilToInt(AvailableOfferTimer);
        int hours = time / 3600;
        time = time % 3600;
        int mins = time / 60;
        time = time % 60;
        int secs = time;


        string _s = string.Format("{0:00}:{1:00}:{2:00}", hours, mins, secs);

        GC.UIControl.UpdateUOfferNotification(_s);

        if (ActiveOfferWindowTimer != null)
        {
            // Uoffer_Timer is a format string whose {0} receives the hh:mm:ss text.
            ActiveOfferWindowTimer.text = string.Format(Localiz.Dict["Uoffer_Timer"], _s);        
        }
    }

    public void Update() {
        if (AvailableOfferTimer > 0)
        {
            // Comparing the rounded-up seconds before and after the decrement limits text updates
            // to once per displayed second. For example, going from 10.02 to 9.98 changes 11 to 10
            // and refreshes the text.
            int _oldT = Mathf.CeilToInt(AvailableOfferTimer);
            AvailableOfferTimer -= Time.deltaTime;

            if (AvailableOfferTimer <= 0)
            {
                DisableUniqueOffer();
            }
            else
            {
                int _newT = Mathf.CeilToInt(AvailableOfferTimer);

                if (_newT != _oldT)
                {
                    UpdateTimers();
                }
            }
        }
    }

    public void ShowAdOfferWindow() {
        GC.UIControl.SetMenuMode(MenuMode.None);

        Transform bg = AdOfferWindowGO.transform.Find("Background");
        Transform top = bg.Find("Top");
        Transform bot = bg.Find("Bottom");

        Text title = top.Find("Title").gameObject.GetComponent<Text>();
        Text info = top.Find("Info").gameObject.GetComponent<Text>();
        Text PriceTitle = top.Find("PriceTitle").gameObject.GetComponent<Text>();
        Text PriceValue = top.Find("PriceValue").gameObject.GetComponent<Text>();
        Text PriceInfo = top.Find("PriceInfo").gameObject.GetComponent<Text>();

        Text lb = bot.Find("LaterButton").Find("Text").gameObject.GetComponent<Text>();
        Text bb = bot.Find("BuyButton").Find("Text").gameObject.GetComponent<Text>();

        title.text = Localiz.Dict["Adoffer_Title"].ToUpper();
        info.text = Localiz.Dict["Adoffer_Info"].ToUpper();
        PriceTitle.text = Localiz.Dict["Adoffer_PriceTitle"].ToUpper();        
        PriceInfo.text = Localiz.Dict["Adoffer_PriceInfo"];
        lb.text = Localiz.Dict["Adoffer_Buttons"].Split(',')[0].ToUpper();
        bb.text = Localiz.Dict["Adoffer_Buttons"].Split(',')[1].ToUpper();
        // The ad offer section has a single product, at index 0.
        string offerID = ShopInfo.GetPurchaserComp().GetInAppData(EShopSection.AdOffers, 0).ID;
        PriceValue.text = ShopInfo.GetPurchaserComp().GetPriceByID(offerID);

        AdOfferWindowGO.SetActiveRecursively(true);
    }

    public void AcceptAdOfferWindow() {
        ShopInfo.CurrentPurchaseID = 0;
        ShopInfo.CurrentPurchaseType = EPurchaseType.CheapAdDisable;
        // Type 4 indexes the fifth list built in Purchaser.StartInit, whose only entry is
        // addisable.cheap.
        ShopInfo.GetPurchaserComp().BuyPurchaseN(4, 0, false); 
    }

    public void CloseAdOfferWindow() {
        GC.UIControl.EnableCarMenuMode();
        AdOfferWindowGO.SetActiveRecursively(false);
    }
}
