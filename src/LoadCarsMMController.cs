/*
 * Runs a car showroom: it instantiates the selected car prefab from Resources, removes its driving
 * components, applies visual tuning and sends class, price, level and stats to the UI. The shown
 * car's state lives in CurrentCarIndex, CurrentCarDBData (catalogue entry) and CurrentCarGameData
 * (owned record, null when not owned), and most methods read it, so Init and then LoadCar or
 * SwitchCar must run first. Buying, selling, trading in, upgrading and swapping change money, edit
 * both the owned list in CarsDB and the save list in GameControl.Data by car name, then save. W
 * and S step through the collection.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoadCarsMMController : MonoBehaviour {
    public Transform CarPosition;

    private CarDatabase CarsDB;
    private GameController GameControl;

    private GameObject CurrentCar;
    private List<string> CarsCollections;
    private int CurrentCarIndex;
    private Transform CurrentCarTF;

    private InitializeVisualTuning VisTunComp;
    private CarDBInfo CurrentCarDBData;
    private CarGameInfo CurrentCarGameData;

    /// <summary>
    /// Caches the controller and its car database. The order of CarsCollection defines the index
    /// used by the arrows and by SwitchCar.
    /// </summary>
    public void Init(GameController _game_c) {
        GameControl = _game_c;
        CarsDB = GameControl.CarsDB;

        CurrentCar = null;
        CarsCollections = CarsDB.CarsCollection;
    }

    /// <summary>
    /// Does not remove a previously shown car; SwitchCar destroys the old instance before calling
    /// this.
    /// </summary>
    public void LoadCar(string _name, bool _intro_car = false) {
        Debug.Log("LoadCar URPlayerCars/" + _name);
        CurrentCar = (GameObject)GameObject.Instantiate(Resources.Load("URPlayerCars/" + _name, typeof(GameObject)));

        Transform car = CurrentCar.transform;
        // IndexOf gives -1 for a name absent from the collection.
        CurrentCarIndex = CarsCollections.IndexOf(_name);

        car.position = CarPosition.localPosition;
        car.eulerAngles = CarPosition.eulerAngles;

        // The instance keeps only its visuals: camera switching, player control and opponent
        // control components are removed.
        Destroy(car.GetComponent<CameraSwitcher>());
        Destroy(car.GetComponent<PlayerControl>());
        Destroy(car.GetComponent<OpponentControl>());

        if (car.Find("Brakelights") != null)
        {
            Destroy(car.Find("Brakelights").gameObject);
        }

        // The prefab must contain a Body child; only the driver beneath it is optional.
        if (car.Find("Body").Find("driver") != null)
        {
            Destroy(car.Find("Body").Find("driver").gameObject);
        }

        FlareController carObjectFlareController = car.gameObject.AddComponent<FlareController>();

        VisTunComp = car.gameObject.AddComponent<InitializeVisualTuning>();
        VisTunComp.Init(_name, null, false);

        // The catalogue entry is assumed to exist; cgData is null when the car is not owned.
        CarDBInfo dbData = CarsDB.CarsData.Find((CarDBInfo _c) => { return (_c.Name == _name); });
        CarGameInfo cgData = CarsDB.BuyedCars.Find((CarGameInfo _c) => { return (_c.DB_Info.Name == _name); });

        GameControl.UIControl.SetCarClass(dbData.Class);
        // The left arrow shows unless at the first index, the right unless at the last; with 4
        // cars at index 3 only the left arrow shows.
        GameControl.UIControl.UpdateArrow((CurrentCarIndex != 0), (CurrentCarIndex != CarsCollections.Count - 1));

        CurrentCarTF = car;
        CurrentCarDBData = dbData;
        CurrentCarGameData = cgData;

        // An owned car's level is rebuilt as start level plus swap count, e.g. StartLevel 2 with 1
        // swap gives 3. This must precede UpgradeCarParamsLines, which displays the level.
        if (cgData != null)
        {
            cgData.Level = dbData.StartLevel + cgData.SwapCount;
        }

        UpgradeCarParamsLines();
        carObjectFlareController.MainInit();

        if (cgData != null)
        {
            GameControl.UIControl.SetCarUpdradedLevel();
            GameControl.Data.CurrentCar = dbData.Name;
            GameControl.SaveData();
        } else
        {
            // The DLC enum minus one indexes BuyedDLC; an enum value of 0 yields -1, meaning no
            // DLC is needed, and an already bought DLC is also reset to -1 so the plain price is
            // shown.
            int buyDLC = ((int)dbData.DLCInfo - 1);
            if (buyDLC > -1 && GameControl.Data.BuyedDLC[buyDLC] > 0)
            {
                buyDLC = -1;
            }
            GameControl.UIControl.SetCarPrice(dbData.Price, buyDLC);
        }

        // Runs last, after the owned record and catalogue data are set, since it reads both.
        LoadSavedVisTunData();
    }

    public float GetCurrentCarBasePrice() {
        float basePrice = CurrentCarDBData.Price;

        return basePrice;
    }

    public bool HasCurrentCarBought() {
        return (CurrentCarGameData != null);        
    }

    public int GetBodyKitsCount() {
        return VisTunComp.GetBodyKitsCount();
    }

    /// <summary>
    /// Owned cars take tuning from their save entry, found by name. Unowned cars get defaults, and
    /// before the first race the preview uses kit 0, suspension 0 and a yellow body.
    /// </summary>
    public void LoadSavedVisTunData() {
        CarVisTunData visTunData;

        if (HasCurrentCarBought()) {
            visTunData = GameControl.Data.BuyedCars.Find((CarLoadInfo _c) => { return (_c.Name == CurrentCarDBData.Name); }).VisTunData;
        } else {
            visTunData = GetEmptyVisTunData();

            if (GameControl.Data.RacesCount < 1) {
                visTunData.BodyKitID = 0;
                visTunData.SuspDistance = 0f;
                visTunData.BodyColor = Color.yellow;
            }
        }

        VisTunComp.InitializeVisTun(visTunData);

        // The section BodyKits takes the full rebuild path, and for an owned car the Copy()
        // result, not the saved object, becomes the car's current tuning.
        UpdateVisTunData(visTunData.Copy(), VisTunSectionE.BodyKits);
    }

    /// <summary>
    /// Default tuning: body colour from the current model, kit and spoiler IDs of -1, no neon,
    /// suspension 0.5, and the catalogue's suspension limits and wheel data. Requires
    /// CurrentCarDBData and VisTunComp.
    /// </summary>
    public CarVisTunData GetEmptyVisTunData() {
        return new CarVisTunData {
            BodyColor = VisTunComp.GetBodyColor(),
            BodyKitID = -1,
            NeonType = NeonTypeE.None,
            NeonColor = Color.red,
            SpoilerID = -1,
            SuspDistance = 0.5f,
            SuspLimits = CurrentCarDBData.SuspLimits,
            WheelData = CurrentCarDBData.WheelData
        };
    }

    /// <summary>
    /// Only valid for an owned car.
    /// </summary>
    public CarVisTunData GetVisTunData() {
        return CurrentCarGameData.VisTunData;
    }

    /// <summary>
    /// Only owned cars keep the new data, but the model is updated either way. Paint and Neon
    /// update just their part; any other section rebuilds the whole tuning.
    /// </summary>
    public void UpdateVisTunData(CarVisTunData _new_vtd, VisTunSectionE _section) {
        if (CurrentCarGameData != null)
        {
            CurrentCarGameData.VisTunData = _new_vtd;
        }

        if (_section == VisTunSectionE.Paint)
        {
            VisTunComp.UpdateOnlyBodyColor(_new_vtd);
        }
        else if (_section == VisTunSectionE.Neon)
        {
            VisTunComp.UpdateOnlyNeon(_new_vtd);
        }
        else
        {
            VisTunComp.InitializeVisTun(_new_vtd);
        }
    }

    /// <summary>
    /// Copies the in-memory tuning into the save entry of the same name and writes the save; needs
    /// an owned car.
    /// </summary>
    public void SaveVisTunData() {
        CarLoadInfo res = GameControl.Data.BuyedCars.Find((CarLoadInfo _c) => { return (_c.Name == CurrentCarDBData.Name); });
        res.VisTunData = CurrentCarGameData.VisTunData;
        GameControl.SaveData();
    }

    public InitializeVisualTuning GetVisTunControl() {
        return VisTunComp;
    }

    /// <summary>
    /// Same DLC index rule as LoadCar; true only when the car requires a DLC not yet bought.
    /// </summary>
    public bool IsCurrentCarNeedDLC() {
        int buyDLC = ((int)CurrentCarDBData.DLCInfo - 1);
        if (buyDLC > -1 && GameControl.Data.BuyedDLC[buyDLC] > 0) {
            buyDLC = -1;
        }

        return (buyDLC > -1);
    }

    public void UpdateCarUI() {
        GameControl.UIControl.UpdateArrow((CurrentCarIndex != 0), (CurrentCarIndex != CarsCollections.Count - 1));
    }

    /// <summary>
    /// Shows the level (start level when not owned), the display torque with the power bonus, and
    /// steering, both rounded.
    /// </summary>
    public void UpgradeCarParamsLines() {
        CarDBInfo dBData = CurrentCarDBData;
        CarGameInfo gameData = CurrentCarGameData;

        GameControl.UIControl.UpdateCarInfo(dBData.Name, new int[] {
            (gameData != null? gameData.Level: dBData.StartLevel),
            Mathf.RoundToInt(GetCurrentCarVisTorque(true)),
            Mathf.RoundToInt(dBData.Steering)
        });
    }

    public void OpenRaceGridPanel() {
        GameControl.UIControl.RacePanelControl.CreateRaceGrid(GameControl.RacesDB.GenerateRaceTable(CurrentCarDBData.Class));
    }

    /// <summary>
    /// Painting costs 3% of the car price, e.g. 20000 gives 600.
    /// </summary>
    public void OpenPaintPanel() {
        GameControl.UIControl.OpenPaintPanel((CurrentCarDBData.Price * 0.03f));
    }

    public void OpenPaintConfirmationWindow() {
        float price = CurrentCarDBData.Price * 0.03f;
        if (GameControl.CheckMoney(price)) {
            GameControl.UIControl.OpenConfirmationWindow("PaintConfirmationTitle", "PaintConfirmationText", price);
        } else {
            GameControl.UIControl.OpenNotEnoughMoneyWindowGO();
        }
    }

    public float[] CalculateUpgradesDiff() {
        // visMult scales internal max speed to display power, e.g. VisPower 300 over MaxSpeed 200
        // gives 1.5. Requires an owned car.
        float visMult = CurrentCarDBData.VisPower / CurrentCarDBData.MaxSpeed;
        return BalanceDB.CalculateUpgradesDiff(CurrentCarGameData.SwapCount, CurrentCarGameData.UpgradesLevels, 
            CurrentCarGameData.DB_Info.MaxSpeed, visMult);
    }

    public float[] CalculatePricesForUpgrade() {
        return BalanceDB.CalculatePricesForUpgrade(CurrentCarGameData.Level, 
            CurrentCarGameData.SwapCount, CurrentCarGameData.UpgradesLevels);
    }

    public float CalculatePriceForSwap() {
        return BalanceDB.CalculatePriceForSwap(CurrentCarGameData.Level);
    }

    public float CalculateTotalTorqueK() {
        return BalanceDB.CalculateTotalTorqueK(CurrentCarGameData.SwapCount, CurrentCarGameData.UpgradesLevels);
    }

    /// <summary>
    /// _upg_id indexes both the six upgrade slots and the price array.
    /// </summary>
    public void UpgradeCarHandler(int _upg_id) {
        float price = CalculatePricesForUpgrade()[_upg_id];
        if (GameControl.CheckMoney(price)) {            
            GarageSoundController.Instance.PlayUpgradeSound(_upg_id);

            // The PlayerPrefs flag makes the first-upgrade event fire only once per device.
            if (PlayerPrefs.GetInt("FirstUpgradeComplete", 0) == 0) {
                AnalyticsController.Instance.SendEvent("story", "first_upgrade_complete");
                PlayerPrefs.SetInt("FirstUpgradeComplete", 1);
            }

            AnalyticsController.Instance.SendEvent("cars", "upgrade_complete_" + _upg_id);

            CarDBInfo DBData = CurrentCarDBData;
            int lvl = CurrentCarGameData.UpgradesLevels[_upg_id] + 1;
            // Torque modulo 100 is progress within the current 100-unit step. CurrentCarGameData
            // is the same object as the CarsDB entry edited below, so the second reading sees the
            // new level.
            float step_before = GetCurrentCarTorque(false) % 100f;

            // Both lists are updated so in-memory and saved levels match.
            CarsDB.BuyedCars.Find((CarGameInfo _c) => { return (_c.DB_Info.Name == DBData.Name); }).UpgradesLevels[_upg_id] = lvl;
            GameControl.Data.BuyedCars.Find((CarLoadInfo _c) => { return (_c.Name == DBData.Name); }).UpgradesLevels[_upg_id] = lvl;
            float step_after = GetCurrentCarTorque(false) % 100f;
            // Landing exactly on a multiple of 100 reports a full step, not an empty one: torque
            // 250 to 300 passes 0.5 and 1.0.
            if (step_after == 0) {
                step_after = 100f;
            }

            GameControl.ChangeMoney(-price);
            GameControl.UIControl.UpgradePanelControl.OpenAndBuildPanel();

            UpgradeCarParamsLines();
            GameControl.UIControl.UpgradePanelControl.OpenAUWindow(_upg_id, CurrentCarGameData.Level, step_before/100f, step_after/100f);
            GameControl.SaveData();            
        } else {
            GameControl.UIControl.OpenNotEnoughMoneyWindowGO();
        }
    }

    public bool isCarBuyed() {
        return (CurrentCarGameData != null);
    }

    /// <summary>
    /// The price comes from the level before the swap.
    /// </summary>
    public void SwapCarHandler() {
        CarDBInfo DBData = CurrentCarDBData;
        CarGameInfo gameCarData = CurrentCarGameData;
        float price = CalculatePriceForSwap();

        bool upgCompleteFlag = true;
        // A swap is allowed only when all six upgrade slots are at level 2.
        for (int i = 0; i < 6; i++)
        {
            if (gameCarData.UpgradesLevels [i] != 2) {
                upgCompleteFlag = false;
            }            
        }
        
        if (upgCompleteFlag) {
            if (GameControl.CheckMoney(price)) {
                GarageSoundController.Instance.PlayUpgradeSound(0);

                // The new level is start level plus the new swap count; LoadCar derives the same
                // value from the saved swap count.
                int count = CurrentCarGameData.SwapCount + 1;
                CurrentCarGameData.Level = DBData.StartLevel + count;
                AnalyticsController.Instance.SendEvent("cars", "swap_complete_" + CurrentCarGameData.DB_Info.Name + "_" + count);

                CarsDB.BuyedCars.Find((CarGameInfo _c) => { return (_c.DB_Info.Name == DBData.Name); }).SwapCount = count;
                GameControl.Data.BuyedCars.Find((CarLoadInfo _c) => { return (_c.Name == DBData.Name); }).SwapCount = count;

                // Both lists get fresh zeroed arrays, so upgrades start again after a swap.
                CarsDB.BuyedCars.Find((CarGameInfo _c) => { return (_c.DB_Info.Name == DBData.Name); }).UpgradesLevels = new int[6];
                GameControl.Data.BuyedCars.Find((CarLoadInfo _c) => { return (_c.Name == DBData.Name); }).UpgradesLevels = new int[6];
                GameControl.ChangeMoney(-price);
                GameControl.UIControl.UpgradePanelControl.OpenAndBuildPanel();

                UpgradeCarParamsLines();
                GameControl.SaveData();

                GameControl.UIControl.OpenInformationWindow("UpgSuccessTitle", "SwapSuccess");
            } else {
                GameControl.UIControl.OpenNotEnoughMoneyWindowGO();
            }
        } else {
            GameControl.UIControl.OpenInformationWindow("SwapButtonInfoTitle", "SwapButtonInfoText");
        }
    }

    public CarDBInfo GetCurrentCarDBInfo() {
        return CurrentCarDBData;
    }

    public int GetCurrentCarLevel() {
        return CurrentCarGameData.Level;
    }

    /// <summary>
    /// Display torque is torque times VisPower over MaxSpeed.
    /// </summary>
    public float GetCurrentCarVisTorque(bool _with_bonus = true) {
        float vis_mult = CurrentCarDBData.VisPower / CurrentCarDBData.MaxSpeed;
        return GetCurrentCarTorque(_with_bonus) * vis_mult;
    }

    /// <summary>
    /// Torque is round((MaxSpeed + 100 × K) × bonus), with K only for owned cars; MaxSpeed 200, K
    /// 0.5 and a 0.1 power bonus give 275.
    /// </summary>
    public float GetCurrentCarTorque(bool _with_bonus = true) {
        CarDBInfo dBData = CurrentCarDBData;
        CarGameInfo gameData = CurrentCarGameData;

        float power_mult = 1f + (GameControl.GetCurrentGirlBonus() == GirlBonusType.PowerPercent ? GameControl.GetCurrentGirlBonusValue() : 0f);
        float torque = Mathf.RoundToInt((dBData.MaxSpeed + 100f * (gameData != null ? CalculateTotalTorqueK() : 0f)) * (_with_bonus ? power_mult : 1f));

        return torque;
    }

    public string GetCurrentCarName() {
        if (CurrentCarGameData != null) {
            return CurrentCarGameData.DB_Info.Name;
        }

        return CurrentCarDBData.Name;
    }

    public int[] GetCurrentCarUpgradeLevels() {
        return CurrentCarGameData.UpgradesLevels;
    }

    public Color GetCurrentCarColor() {
        return CurrentCarGameData.BodyColor;
    }

    /// <summary>
    /// Looks up the object named ShadowProjector on every call.
    /// </summary>
    public void VisibleShadowProjector(bool _vis) {
        GameObject.Find("ShadowProjector").GetComponent<Projector>().enabled = _vis;
    }

    /// <summary>
    /// The analytics event is sent when the confirmation opens, before the player confirms.
    /// </summary>
    public void OpenBuyCarWindow() {
        if (GameControl.CheckMoney(CurrentCarDBData.Price)) {
            GameControl.UIControl.OpenConfirmationWindow("BuyConfirmationTitle", "BuyConfirmationText", CurrentCarDBData.Price);

            AnalyticsController.Instance.SendEvent("cars", "success_buy_" + GetCurrentCarName());
        } else {
            GameControl.UIControl.OpenNotEnoughMoneyWindowGO();
        }
    }

    /// <summary>
    /// Selling is offered only when more than one car is owned, at half the catalogue price.
    /// </summary>
    public void OpenSellCarWindow() {
        if (GameControl.Data.BuyedCars.Count > 1) {
            GameControl.UIControl.OpenConfirmationWindow("ConfirmationTitle", "SellCarWindowText", CurrentCarDBData.Price / 2f);

            AnalyticsController.Instance.SendEvent("cars", "success_sell_" + GetCurrentCarName());
        }
    }

    /// <summary>
    /// Trade-in is offered only when exactly one car is owned. A positive charge is paid by the
    /// player; otherwise its absolute value is shown as the amount received.
    /// </summary>
    public void OpenTradeInWindow() {
        if (GameControl.Data.BuyedCars.Count == 1) {
            float charge = CalculateTradeInCharge();
            GameControl.UIControl.OpenConfirmationWindow("ConfirmationTitle", (charge > 0) ? "TradeInWindowTextWithCharge" : "TradeInWindowTextWithoutCharge",
                Mathf.Abs(charge));

            AnalyticsController.Instance.SendEvent("cars", "success_tradein_" + GameControl.Data.BuyedCars[0].Name + "_" + GetCurrentCarName());
        }
    }

    /// <summary>
    /// Charge is the new price minus half the owned car's price: 30000 against an owned 20000 gives
    /// 20000, against 80000 gives -10000.
    /// </summary>
    public float CalculateTradeInCharge() {
        float charge = CurrentCarDBData.Price;
        charge -= GameControl.CarsDB.BuyedCars[0].DB_Info.Price / 2f;

        return charge;
    }

    public void BuyCar() {
        BuyCar(false);
    }

    /// <summary>
    /// Creates an owned record at start level with six zero upgrades and no swaps. A kit ID also
    /// applies fixed spoiler and wheel presets for the two named cars.
    /// </summary>
    public void BuyCar(bool _first_story_buy, bool _prize = false, int _kit_id = -1) {
        CarDBInfo dBData = CurrentCarDBData;
        CarGameInfo gameCarData = new CarGameInfo(dBData);
        gameCarData.Level = dBData.StartLevel;
        gameCarData.UpgradesLevels = new int[6];
        gameCarData.SwapCount = 0;

        CarVisTunData vtd = GetEmptyVisTunData().Copy();
        if (_kit_id != -1)
        {
            vtd.BodyKitID = _kit_id;
            if (dBData.Name == "Semerka") {
                vtd.SpoilerLength = 1f;
                vtd.SpoilerHeight = 1f;
                vtd.SpoilerID = 5;
                vtd.WheelData.DiskID = 7;
                vtd.WheelData.TyreType = 1;
            } else if (dBData.Name == "Supreme") {
                vtd.SpoilerID = 4;
            }
        }

        gameCarData.VisTunData = vtd;

        CarsDB.BuyedCars.Add(gameCarData);
        // The save entry gets colour (-1, -1, -1) and its own copy of the tuning.
        GameControl.Data.BuyedCars.Add(new CarLoadInfo(dBData.Name, 0, new int[6], new Color(-1, -1, -1), gameCarData.VisTunData.Copy()));

        // Find returns the first entry with this name, the one just added unless the name was
        // already owned.
        CurrentCarGameData = CarsDB.BuyedCars.Find((CarGameInfo _c) => { return (_c.DB_Info.Name == dBData.Name); });
        GameControl.Data.CurrentCar = dBData.Name;

        // Prizes are free; the first story purchase costs 10, any other costs the full price.
        if (!_prize)
        {
            if (_first_story_buy)
            {
                GameControl.ChangeMoney(-10);
            }
            else
            {
                GameControl.ChangeMoney(-dBData.Price);
            }
        }

        if (!_prize)
        {
            GameControl.UIControl.SetCarUpdradedLevel();
        }

        GameControl.UIControl.SetPlayerCarsCount(CarsDB.BuyedCars.Count);
        GameControl.SaveData();

        GameControl.CalculateAndUpdateRewardedButton();
    }

    public void TradeInCar() {
        float charge = CalculateTradeInCharge();
        // A trade without charge always proceeds; one with a charge needs the money. The old car is
        // sold first, so BuyCar saves the resulting state.
        if (charge <= 0f || GameControl.CheckMoney(charge)) {
            SellCar(true);
            BuyCar();
        } else {
            StartCoroutine(GameControl.DelaySmth(delegate {
                GameControl.UIControl.OpenNotEnoughMoneyWindowGO();
            }, 0.1f));
        }        
    }

    public void SellCar() {
        SellCar(false);
    }

    /// <summary>
    /// A trade-in sells the first owned car, the only one by then; otherwise the shown car is sold.
    /// Either way half its price is refunded and it is removed from both lists by name.
    /// </summary>
    public void SellCar(bool _tradein) {
        CarGameInfo _car_info = (_tradein ? CarsDB.BuyedCars[0] : CurrentCarGameData);
        GameControl.ChangeMoney(_car_info.DB_Info.Price / 2f);
        CarsDB.BuyedCars.Remove(_car_info);

        int carLoadInd = GameControl.Data.BuyedCars.FindIndex((CarLoadInfo _c) => { return (_c.Name == _car_info.DB_Info.Name); });
        GameControl.Data.BuyedCars.RemoveAt(carLoadInd);

        // SwitchCar(0) reloads the same index, now shown as unowned. A trade-in skips this and the
        // save because BuyCar saves afterwards.
        if (!_tradein) {            
            SwitchCar(0);
            GameControl.SaveData();
        }

        GameControl.CalculateAndUpdateRewardedButton();
    }

    public void HideCurrentCar() {
        CurrentCar.SetActiveRecursively(false);
        VisTunComp.HideCurrentShadow();
    }

    /// <summary>
    /// Switches by absolute collection index.
    /// </summary>
    public void SwitchCar(string _car_name) {
        int new_car_index = CarsCollections.IndexOf(_car_name);
        SwitchCar(new_car_index, true);
    }

    /// <summary>
    /// In relative mode the index moves by minus _dir and is clamped to the collection, so -1 moves
    /// forward, and index 0 with 1 stays at 0. Linked tuning objects and the old car are destroyed
    /// before loading.
    /// </summary>
    public void SwitchCar(int _dir, bool _ready_index = false) {
        if (VisTunComp != null) {
            VisTunComp.DestroyLinkedObjs();
        }        
        
        Destroy(CurrentCar);

        if (_ready_index) {
            CurrentCarIndex = _dir;
        } else {
            CurrentCarIndex -= _dir;
            CurrentCarIndex = Mathf.Max(Mathf.Min(CurrentCarIndex, CarsCollections.Count - 1), 0);
        }

        GameControl.UIControl.CloseWindows();
        LoadCar(CarsCollections[CurrentCarIndex]);
    }

    /// <summary>
    /// W moves forward through the collection, S moves back.
    /// </summary>
    public void Update() {
        if (Input.GetKeyUp(KeyCode.W))
        {
            SwitchCar(-1);
        }

        if (Input.GetKeyUp(KeyCode.S))
        {
            SwitchCar(1);
        }
    }
}
