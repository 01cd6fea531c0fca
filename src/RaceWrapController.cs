/*
 * Runs one race scene. From the pre-race data left in MiddleSceneData, it activates the chosen
 * track, path and minimap, loads the player and rival car prefabs and hands them to RaceManager.
 * AfterRaceBuildHandler then tunes each spawned car, but only when LoadRaceData found pre-race
 * data. Every frame, Update re-sorts the rivals by rank, rescales their torque and boost from the
 * player's lead or deficit, drains and applies nitro, and decides when the return-to-road button
 * shows. At the finish, SetFinishRank builds prize, RP and level-bar data for the results panel,
 * and GirlOrStoryHandler picks the story scene or girl phrase that follows. Progress values such
 * as RacesCount, FinalRace, win and lose streaks and best times are read from and written to
 * PlayerPrefs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Lives on the same object as the UIWrapController fetched in LoadRaceData, and passes itself to
/// the tutorial, RaceManager, traffic and collision controllers through their Init calls.
/// </summary>
public class RaceWrapController : MonoBehaviour {

    public const bool ExamineAI = false;

    // Режим записи трейлера
    public const bool RecordTrailer = false;
    // Режим НА записи трейлера
    public const bool RecordTrailerNativeCamera = false;
    // Настройка FOV камеры в режиме записи трейлера, -1 - обычный
    public const int RecordTrailerLensMode = -1;// 0 - 15mm, 1 - 35mm, 2 - 50mm....

    // Пути, выбирая нужный, по которому будет ездить машинка
    public Transform[]      RacePaths;
    // Миникарты, активировать нужную для отображения едущих машин
    public GameObject[]     MiniMaps;
    // Ссылка на обертку управления UI
    public UIWrapController UIWrap;
    // Трафик
    public TrafficController TrafficControl;
    /// <summary>
    /// Initialised in LoadRaceData with whether this is the first race; IncreaseUserNitroValue asks
    /// it to show stage 1 on the third pickup.
    /// </summary>
    public TutorialController TutorialControl;

    // База всех девушек
    public GirlsDatabase            GirlsDB;
    /// <summary>
    /// Initialised in LoadRaceData and used for every story scene before and after a race,
    /// including DLC stories.
    /// </summary>
    public StoryDatabase            StoryDB;
    // Путь для выбранного маршрута
    public WaypointCircuit          Path;
    // Цвета ярких автомобилей-соперников
    public Color[]                  RivalsCarColors;
    /// <summary>
    /// Label and slider used by ChangeSteerHelperSliderValue, which copies the slider value into
    /// the label and into the player's steer helper.
    /// </summary>
    public UnityEngine.UI.Text      UserSteerHelperLabel;
    public UnityEngine.UI.Slider    UserSteerHelperSlider;

    #region Приватные переменные

    // Предварительная информация о создаваемой гоночной сцене
    private BeforeRaceInfo          BeforeRaceData;
    // Компонент управления за гоночным процессом, его нужно будет повыключать для перерыва в гонке
    private RaceManager             RaceManagerComp;    
    // Кривая звука двигателя, нужно передать в компонент каждой создаваемой машины
    public AnimationCurve           EngineSoundCurve;
    // Кривая зависимости коэффициента крутящего момента от относительной мощности
    public AnimationCurve           PowerConversionCurve;
    
    
    // Автомобиль игрока
    private Car_Controller          UserCarController;
    /// <summary>
    /// Built in AfterRaceBuildHandler for the car not tagged Opponent; Update, nitro, engine audio
    /// and finish code all read it, so they need that handler to have run.
    /// </summary>
    private CarInfo                 UserCarInfo;
    // Автомобили - противники
    private List<CarInfo>           OpponentsCars;
    /// <summary>
    /// True between EnableUserNitro and DisableUserNitro; while it is set, Update drains
    /// UserNitroValue and pushes the player car forward.
    /// </summary>
    private bool                    NitroEnabled;
    /// <summary>
    /// Nitro reserve from 0 to 3: each pickup adds 0.4, and active nitro drains 0.3 per second, so
    /// a full reserve lasts 10 seconds with no duration bonus.
    /// </summary>
    private float                   UserNitroValue;
    /// <summary>
    /// Fraction taken off the nitro drain rate: 0.5 halves it, so a full reserve of 3 lasts 20
    /// seconds instead of 10.
    /// </summary>
    private float                   NitroDurationBonus;
        
    // Трасса, выбранная для гонки, число 0,1 или 2, для генерации пути накрутки
    private int                     CurrentRaceTrack;
    // Основная камера сцены, будет чаще обращаться к ней, поэтому заведена + переменная
    private Camera                  PlayerCamera;
    /// <summary>
    /// PlayerCamera component whose DAngleValue decides, at the end of Update, whether objects
    /// around the user car are hidden.
    /// </summary>
    private PlayerCamera        PlayerCameraComp;

    // Флаг включенного режима туториала
    public bool TutorialActive;

    /// <summary>
    /// Set when the third nitro pickup of the tutorial race shows tutorial stage 1.
    /// </summary>
    public bool TutorialNitroStagePassed;

    // Объекты, невидимые триггеры, которые выключаются при достижении игроком фазы туториала про МАДНЕССС...
    private List<GameObject> NitroHidedTriggers;
    // Паттерны столбов для столкновений, заменяющие существующие столбы
    public GameObject[]      PillarsPatterns;

    // Тип выбранной сложности
    private RaceDiffE        RaceDiffLevel;

    #endregion

    /// <summary>
    /// Nitro pickups collected this race; the tutorial reacts when it reaches exactly 3.
    /// </summary>
    [HideInInspector]
    public int UserNitroPickedCount;

    #region Утилиты управления

    // Выключает и возвращает кнопку для возвращения на трассу
    private bool                ForceDisabledReturnButton;
    // Состояние кнопки возврата на трассу
    private bool                ReturnButtonVis;
    // Интенсивность разгона автомобиля игрока за последнюю секунду
    private float               UserAccelPercentLastSecond;
    // Таймер для отключения кнопки возврата на трассу, если машинка не лежит
    private float               ReturnToRoadTimer;
    // Таймер на определение некосплансисации чисел скоростей
    private float               ExamineSpeedPercentTimer;
    /// <summary>
    /// Player speed in km/h, stored at the end of each 0.2 second check in Update.
    /// </summary>
    private float               ExamineSpeedPercentLastValue;

    // ID использованных фоток соперников для случайного выбора фоток бельчих
    private int[]               RacersIDs;
    // Счетчик для определения ranking
    private int                 FinishRankCounter;
    /// <summary>
    /// Set by the Q debug key after every rigidbody, every car controller and the camera follow
    /// component are frozen.
    /// </summary>
    private bool                ScreenCaptureMode;
    #endregion

    #region Начализация
    /// <summary>
    /// Loads the race data in Awake, so the track, cars and RaceManager fields are set before Start
    /// methods run.
    /// </summary>
    void Awake()
    {
        // Дополнительный способ подгрузки данных, постоянно заходить в детали от лица другой сцены будет уже не так просто            
        LoadRaceData();
        // Needs an active object named EventSystem that carries a TouchInputModule; Find returning
        // null would throw here.
        GameObject.Find("EventSystem").GetComponent<UnityEngine.EventSystems.TouchInputModule>().enabled = false;
    }

    // Use this for initialization
    void Start()
    {
        // Это будет являться окончательным инитом звукового контроллера, выполняющимся при старте всех частей сцены
        RaceSoundController.Instance.Init();
        // FinishRankCounter starts at 0 and is raised by IncreaseAiFinishRank, so it holds how
        // many AI finishes were counted before SetFinishRank reads it.
        FinishRankCounter = 0;
    }

    // Метод, отслеживающий выбранные данные гонки для перегонки её сцены конкретного типа
    public void LoadRaceData()
    {
        // Track index used to select RacePaths and MiniMaps; without pre-race data it keeps its
        // default of 0.
        if (MiddleSceneData.BeforeRaceData != null)
        {
            CurrentRaceTrack = MiddleSceneData.BeforeRaceData.FullData.TrackID;
        }

        // The tutorial runs only while the RacesCount stored in PlayerPrefs is 0.
        TutorialActive = PlayerPrefs.GetInt("RacesCount", 0) == 0;

        if (MiddleSceneData.BeforeRaceData != null)
        {
            // The tutorial controller is set up only when real pre-race data exists.
            TutorialControl.Init(this, TutorialActive);
        }

        // The music panel is hidden and the saved MusicVolume is applied 0.05 seconds later; a
        // missing key gives full volume, 1.
        StartCoroutine(DelaySmth(() => {
            MusicController.Instance.SetInterfaceController(FindObjectOfType<UIMusicController>());
            MusicController.Instance.InterfaceControl.ForcedHideMusicPanel();
            float mv = PlayerPrefs.GetFloat("MusicVolume", 1);
            MusicController.Instance.InterfaceControl.SetVolume(mv);
            MusicController.Instance.SetMusicVolume(mv, 0);
        }, 0.05f));

        NitroHidedTriggers = new List<GameObject>();
        // Needs a scene object named Player_Camera that carries both a Camera and a PlayerCamera
        // component.
        PlayerCamera       = GameObject.Find("Player_Camera").GetComponent<Camera>();
        PlayerCameraComp   = PlayerCamera.GetComponent<PlayerCamera>();

        // Тут активируем нужный путь

        Transform spawnpoint_container = null;
        Transform path_container = null;

        // Only the path whose index equals CurrentRaceTrack is switched on, together with the
        // minimap at the same index, so MiniMaps needs at least as many entries as RacePaths. The
        // Path and Spawnpoint_Container children of that path go to RaceManager.
        for (int i = 0; i < RacePaths.Length; i++)
        {
            Transform path = RacePaths[i];            
            if (CurrentRaceTrack == i)
            {
                MiniMaps[i].SetActiveRecursively(true);
                path.gameObject.SetActiveRecursively(true);
                path_container = path.Find("Path");
                spawnpoint_container = path.Find("Spawnpoint_Container");                
            }
            else
            {                
                MiniMaps[i].SetActiveRecursively(false);
                path.gameObject.SetActiveRecursively(false);
            }
        }        

        // If no index matched CurrentRaceTrack, both containers are still null when they are
        // assigned here.
        RaceManager.instance.pathContainer = path_container;

        RaceManager.instance.spawnpointContainer = spawnpoint_container;        

        UIWrap              = this.gameObject.GetComponent<UIWrapController>();
        RaceManagerComp     = FindObjectOfType<RaceManager>();

        GirlsDB.Init();
        StoryDB.Init();
        UIWrap.Init();
        
        BeforeRaceData      = MiddleSceneData.BeforeRaceData;

        // Without data from the previous scene, the method stops after UI and database setup: no
        // cars are loaded, and AfterRaceBuildHandler later skips its per-car work.
        if (BeforeRaceData == null)
        {
            return;            
        }

        RaceDiffLevel                       = BeforeRaceData.FullData.Type;

        // The tutorial race is cut to one lap against two rivals, whatever the pre-race data asked
        // for.
        if (TutorialActive)
        {
            BeforeRaceData.LapCount         = 1;
            BeforeRaceData.OpponentsCount   = 2;
        }

        NitroDurationBonus                  = BeforeRaceData.FullData.NitroDurationBonus;

        // Путь закончен уже готовый для заготовки машинки, самое комично можно копировать на объекты движения        
        RaceManager.instance.totalLaps      = BeforeRaceData.LapCount;
        // The racer count includes the player, so two opponents give 3.
        RaceManager.instance.totalRacers    = BeforeRaceData.OpponentsCount + 1;

        List<GameObject> cars_for_loading   = new List<GameObject>();
        List<GameObject> opponents          = new List<GameObject>();
        // Car prefabs are loaded from Resources by name; the player is first in cars_for_loading,
        // and the rivals follow in the order of BeforeRaceData.OpponentsCars.
        GameObject player                   = (GameObject)Resources.Load("URPlayerCars/" + BeforeRaceData.UserCar, typeof(GameObject));
        cars_for_loading.Add(player);
        
        for (int i = 0; i < BeforeRaceData.OpponentsCars.Length; i++)
        {
            GameObject opponent = (GameObject)Resources.Load("URPlayerCars/" + BeforeRaceData.OpponentsCars[i], typeof(GameObject));
            cars_for_loading.Add(opponent);
            opponents.Add(opponent);
        }

        RaceManager.instance.playerCar      = player;
        RaceManager.instance.opponentCars   = opponents;
        // RaceManager receives the prefabs and this controller before the best-time label and the
        // graphics level are refreshed.
        RaceManager.instance.WrapInit(this);

        UIWrap.UpdateBestTime();
        GraphicSettings.SetLevel(-1);
    }

    public void ChangeCullDistance(bool _increase)
    {
        // The far clip plane is 1500 when increased and 500 otherwise.
        PlayerCamera.farClipPlane = _increase ? 1500 : 500;  
    }

    public void SetStateToEngineSource(bool _pause)
    {
        // Pauses or resumes the engine sound of every rival and of the player; OpponentsCars and
        // UserCarInfo come from AfterRaceBuildHandler, so this method needs that handler to have
        // run.
        for (int i = 0; i < OpponentsCars.Count; i++)
        {
            if (_pause)
            {
                OpponentsCars[i].CarControl.engineAudioSource.Pause();
            }
            else {
                OpponentsCars[i].CarControl.engineAudioSource.UnPause();
            }
        }
        if (_pause)
        {
            UserCarInfo.CarControl.engineAudioSource.Pause();
        }
        else
        {
            UserCarInfo.CarControl.engineAudioSource.UnPause();
        }
    }

    public void SendAnalyticsInfo(int _result)
    {
        int races_count = PlayerPrefs.GetInt("RacesCount", 0);
        // Sends the race count, track, difficulty type as an int and the result, which
        // SetFinishRank passes as 1 for a win and 0 otherwise.
        AnalyticsController.Instance.RegisterRace(races_count, BeforeRaceData.FullData.TrackID, (int)BeforeRaceData.FullData.Type, _result);
    }

    public void CheckSecondRaceTrouble()
    {
        Debug.Log("!!! CheckSecondRaceTrouble");
        int races_count = PlayerPrefs.GetInt("RacesCount", 0);
        // Runs only on the very first race while the player is ranked 1: control is taken away,
        // the return button is locked off, and 4 seconds later the race is completed as a win.
        if (races_count == 0 && UserCarInfo.StatControl.rank == 1)
        {
            SetForceDisabledReturnButton();
            UserCarInfo.CarControl.controllable = false;
            StartCoroutine(DelaySmth(() => {
                UserCarInfo.StatControl.CompleteRace(true);
                // SetFinishRank replaces this argument with FinishRankCounter, so the reported
                // place depends on how many AI finishes were counted.
                SetFinishRank(1);
            }, 4));
        }
    }
    
    /// <summary>
    /// Waits _time seconds, then runs _act; it only does this when started through StartCoroutine.
    /// A private overload further down takes the same arguments in the opposite order.
    /// </summary>
    public IEnumerator DelaySmth(System.Action _act, float _time)
    {
        yield return new WaitForSeconds(_time);
        _act();
        yield return null;
    }

    public void RespawnPlayer()
    {
        UIWrap.VisibleReturnButton(false);
        ReturnButtonVis     = false;
        // For 3 seconds after a respawn, Update will not show the button again for low speed; it
        // only reappears earlier if the car falls below y −60.
        ReturnToRoadTimer   = 3f;
        UserCarController.Respawn();
    }    

    public void ChangeSteerHelperSliderValue(float _value)
    {
        // The argument is overwritten with the slider's current value, so the label and the steer
        // helper always follow the slider itself.
        _value                              = UserSteerHelperSlider.value;
        UserSteerHelperLabel.text           = _value.ToString();
        UserCarController.steerHelper       = _value;        
    }
    #endregion    
    
    /// <summary>
    /// Receives the spawned car objects and tunes each one: cars tagged Opponent become rivals, and
    /// any other car becomes the player car.
    /// </summary>
    public void AfterRaceBuildHandler(GameObject[] _cars)
    {        
        // OpponentsCars is recreated empty here, even when there is no pre-race data.
        OpponentsCars                       = new List<CarInfo>();

        int races_count = PlayerPrefs.GetInt("RacesCount", 0);
        // The first race is always played at Hard difficulty, which selects the strongest rival
        // power rules in Update.
        if (races_count == 0)
        {
            RaceDiffLevel                   = RaceDiffE.Hard;
        }

        if (BeforeRaceData != null)
        {
            UIWrap.UpdateUserNitroValueLine(0);

            int ready_integrator = 0;

            for (int i = 0; i < _cars.Length; i++)
            {
                GameObject car      = _cars[i];                                
                Transform tr        = car.transform;
                Car_Controller cc   = car.GetComponent<Car_Controller>();
                Rigidbody rb        = car.GetComponent<Rigidbody>();

                cc.EngineSoundCurve = EngineSoundCurve;
                cc.CarClassInfo     = BeforeRaceData.ClassInfo;
                
                // Every car starts with the same mass, boost and top speed; boost 500 is also the
                // value restored when nitro runs out.
                rb.mass             = 1000;
                cc.boost            = 500;
                cc.topSpeed         = 280;

                // A visual tuning component is added to every car; the third argument tells it
                // whether the car is a rival.
                InitializeVisualTuning init_vis_t   = car.AddComponent<InitializeVisualTuning>();
                init_vis_t.Init(cc.SystemName, cc, car.tag == "Opponent");

                #region Фиксим колёса, на случай, если модели анимирован

                // Чинит ухнувшую кузовину у моделек с тяньюнингом, указание позиции тени
                Transform shadow_t      = tr.Find("shadow");
                // When present, the shadow is lifted 0.04 units and the neon parent 0.08 units.
                if (shadow_t != null)
                {
                    Vector3 shadow_pos  = shadow_t.localPosition;
                    shadow_pos.y        += 0.04f;
                    shadow_t.localPosition = shadow_pos;
                }

                if (tr.Find("NeonParent") != null)
                {
                    Vector3 NP = tr.Find("NeonParent").localPosition;
                    NP.y += 0.08f;
                    tr.Find("NeonParent").localPosition = NP;
                }

                MeshRenderer body_mr        = null;

                // Cars with a direct body child use its renderer; otherwise the body is looked up
                // under Body/kit_standart, and Body/LensLights must then exist.
                if (tr.Find("body") != null)
                {
                    body_mr = tr.Find("body").GetComponent<MeshRenderer>();
                }
                else 
                {
                    body_mr                 = tr.Find("Body").Find("kit_standart").Find("body").GetComponent<MeshRenderer>();                    
                    Transform LensLights    = tr.Find("Body").Find("LensLights");
                    // Rivals lose all lens lights, and their Body and wheels_kit_standart objects
                    // move to layer 16; the player car only loses its two front lens lights.
                    if (car.tag == "Opponent")
                    {
                        LensLights.gameObject.SetActiveRecursively(false);

                        KGFUtility.SetLayerRecursively(tr.Find("Body").gameObject, 16);

                        KGFUtility.SetLayerRecursively(tr.Find("wheels_kit_standart").gameObject, 16);
                    }
                    else 
                    {
                        LensLights.Find("LeftFrontLight").gameObject.SetActiveRecursively(false);
                        LensLights.Find("RightFrontLight").gameObject.SetActiveRecursively(false);
                    }
                    if (tr.Find("Suspensions") != null)
                    {
                        tr.Find("Suspensions").gameObject.SetActiveRecursively(false);
                    }
                }

                #endregion
                // Both the player and the rivals get the same car level from the pre-race data.
                cc.SetLevel(BeforeRaceData.CarLevel);

                if (car.tag != "Opponent")
                {
                    // On the first race, the player's torque input is fixed at 300 before it goes
                    // through PowerConversionCurve.
                    if (races_count == 0)
                    {
                        BeforeRaceData.UserCarTorque            = 300;
                    }
                    Debug.Log("BeforeRaceData.UserCarTorque " + BeforeRaceData.UserCarTorque);
                    Debug.Log("BeforeRaceData.UserNitroLevel " + BeforeRaceData.NitroLevel);
                    UserCarController                   = cc;
                    // PowerConversionCurve turns the stored torque figure into the engine torque
                    // the controller uses.
                    cc.engineTorque                     = PowerConversionCurve.Evaluate(BeforeRaceData.UserCarTorque);
                    cc.brakePower                       = 1000000;
                    cc.maxSteerAngle                    = 35;
                    car.GetComponent<PlayerControl>().useMobileControl = true;                    
                    cc.steerHelper                      = BeforeRaceData.FullData.UserSteerHelper;
                    // The steer helper taken from FullData is replaced by 0.85 for control
                    // behaviour 0 and by 0.3 for any other value.
                    if (ControlSettings.BehaviourType   == 0)
                    {
                        cc.steerHelper                  = 0.85f;
                    }
                    else 
                    {
                        cc.steerHelper                  = 0.3f;
                    }
                    
                    // Player tuning comes from PlayerVisTunData; the shadow and front lights are
                    // then set up and the driver model is removed.
                    init_vis_t.InitializeVisTun(MiddleSceneData.BeforeRaceData.PlayerVisTunData);                    
                    init_vis_t.InitializeShadow();                    
                    init_vis_t.InitializeFrontLights();
                    init_vis_t.DestroyDriver();
                    
                    UserCarInfo                         = new CarInfo(tr);
                    UserCarInfo.CarControl              = cc;
                    UserCarInfo.OpControl               = null;
                    UserCarInfo.StatControl             = car.GetComponent<Statistics>();
                    UserCarInfo.VisTunControl           = car.GetComponent<InitializeVisualTuning>();
                    

                    // The collision controller gets this controller and the player's CarInfo, so
                    // collisions can call back into methods such as PillarCrash and
                    // StifleRivalCar.
                    car.AddComponent<CarCollisionController>().Init(this, UserCarInfo);
                    // Скрытие объектов при заезде сзади
                    Transform UTriggerCarRearChecker    = GameObject.Find("UserCarRearTriggerPattern").transform;
                    // The rear trigger object found by name is reparented onto the player car with
                    // zero local position and rotation and unit scale, so it moves with the car.
                    UTriggerCarRearChecker.parent       = car.transform;
                    UTriggerCarRearChecker.localPosition= Vector3.zero;
                    UTriggerCarRearChecker.localEulerAngles = Vector3.zero;                    
                    UTriggerCarRearChecker.localScale   = Vector3.one;
                }
                else
                {
                    if (races_count == 0)
                    {
                        // On the first race, the rival torque input is fixed at 550 for every
                        // rival.
                        BeforeRaceData.FullData.CarRivalTorque  = 550;
                    }
                    Debug.Log("BeforeRaceData.RivalCarTorque " + BeforeRaceData.FullData.CarRivalTorque);                    

                    string sys_name     = cc.SystemName;
                    // The rival's tuning entry is found by its SystemName, and parts of it are
                    // then overwritten before it is applied.
                    CarVisTunData CVD   = MiddleSceneData.BeforeRaceData.OpponentsVisTunData[sys_name];

                    // Body kit −5, a colour drawn from RivalsCarColors and, with a one-in-two
                    // chance, a spoiler index from 0 to 15 at length and height 1.
                    CVD.BodyKitID   = -5;                        
                    CVD.BodyColor   = RivalsCarColors[Random.RandomRange(0, RivalsCarColors.Length)];
                    if (Random.RandomRange(0, 2) == 0)
                    {
                        CVD.SpoilerID   = Random.RandomRange(0, 16);
                        CVD.SpoilerLength = 1;
                        CVD.SpoilerHeight = 1;                            
                    }                        
                    init_vis_t.InitializeVisTun(CVD);

                    // calculated_power is also kept as BasePower, which Update multiplies by the
                    // rank weight and the lead factor every frame.
                    float calculated_power              = PowerConversionCurve.Evaluate(BeforeRaceData.FullData.CarRivalTorque);
                    cc.engineTorque                     = calculated_power;
                    cc.brakePower                       = 1000000;
                    
                    OpponentControl op_control          = car.GetComponent<OpponentControl>();
                    Debug.Log("BeforeRaceData.FullData.AIWanderDistance " + BeforeRaceData.FullData.AIWanderDistance);
                    Debug.Log("BeforeRaceData.FullData.AICautionAmount " + BeforeRaceData.FullData.AICautionAmount);

                    // Each rival's wander distance is shifted randomly by up to 0.5 either side of
                    // the configured value.
                    op_control.maxWanderDistance        = BeforeRaceData.FullData.AIWanderDistance + Random.Range(-.5f, .5f);
                    op_control.cautionAmount            = BeforeRaceData.FullData.AICautionAmount;

                    // Avoidance, caution speed and steer sensitivity are the same fixed values for
                    // every rival, whatever the difficulty.
                    op_control.avoidanceSensitivity     = 0.75f;
                    op_control.cautionSpeed             = 0.19f;
                    op_control.steerSensitivity         = 0.1f;
                    cc.steerHelper                      = BeforeRaceData.FullData.AISteerHelper;

                    op_control.setRandomWander          = false;
                    
                    CarInfo rival_info                  = new CarInfo(tr);
                    rival_info.CarControl               = cc;
                    rival_info.OpControl                = op_control;
                    rival_info.StatControl              = car.GetComponent<Statistics>();
                    rival_info.VisTunControl            = car.GetComponent<InitializeVisualTuning>();
                    rival_info.BasePower                = calculated_power;                    
                    init_vis_t.InitializeShadow();
                    // Запускаем контроллер, чтобы он проверил, нужно или нет ему включать объекты скрытия                    
                    OpponentsCars.Add(rival_info);
                    // OpponentsCars keeps spawn order here; Update re-sorts it by rank every
                    // frame.
                    car.AddComponent<OpponentCollisionController>().Init(this, rival_info);
                }
                // Every car, player or rival, gets the shared collision controller bound to the
                // traffic controller.
                car.AddComponent<SharedCarCollisionController>().Init(TrafficControl);

                // Сделал вычитывание во время старта, для некоторых машин покрутить эти значения                
                WheelFrictionCurve wfc  = tr.Find("WheelColliders").Find("WC_RL").GetComponent<WheelCollider>().sidewaysFriction;
                // The sideways friction of WC_RL, with extremumSlip set to 0.07, is written to
                // both rear wheel colliders, so WC_RR also takes WC_RL's other friction values.
                wfc.extremumSlip        = 0.07f;
                tr.Find("WheelColliders").Find("WC_RL").GetComponent<WheelCollider>().sidewaysFriction = wfc;
                tr.Find("WheelColliders").Find("WC_RR").GetComponent<WheelCollider>().sidewaysFriction = wfc;

                // The first four children of WheelColliders get radius 0.33.
                for (int j = 0; j < 4; j++)
                {
                    tr.Find("WheelColliders").GetChild(j).GetComponent<WheelCollider>().radius = 0.33f;
                }                
                
                car.AddComponent<CarShadowReflectionControl>().Init();
            }

            // The story check runs 2 seconds after setup, through the private DelaySmth overload
            // that takes the time first.
            StartCoroutine(DelaySmth(2, new System.Action(() =>
            {                
                StartRaceStoryCheck();
            })));
            
            // Traffic is started for the same track index and follows the PlayerCamera transform.
            TrafficControl.Init(this, CurrentRaceTrack, FindObjectOfType<PlayerCamera>().transform);
        }
        // Вычитывание параметров графики для динамических объектов, которые были созданы во время старта
        GraphicSettings.UpdateDynamicObjects();
    }

    #region Функции взаимодействия машин

    /// <summary>
    /// Slows a rival that is faster than the player: its target speed is the player's speed plus
    /// 2.5, and the excess, scaled by 1.6 / 3.6, is applied as a backward velocity change. Player
    /// 30 and rival 40 give (40 − 32.5) × 1.6 / 3.6 ≈ 3.33.
    /// </summary>
    public void StifleRivalCar(CarInfo _rival_info)
    {
        // Вычисление дельты отлипания машин, с самой машинки стоит взять текущую скорость
        float userSpeed             = UserCarInfo.CarControl.currentSpeed;
        // Nothing happens unless the rival is at least 1 faster and the player's speed is above 0.
        float rivalSpeed            = _rival_info.CarControl.currentSpeed;
        // Дельта должна составлять положительное число, число больше на 1 - взаимодействие в любом случае нужно
        if (rivalSpeed - userSpeed < 1 || userSpeed <= 0)
        {
            return;
        }
        float newRivalSpeed         = userSpeed + 2.5f;

        // Вычисление дельты диапазона скорости - на сколько км скорость соперника-догоняемого больше
        float speedDelta            = (rivalSpeed - newRivalSpeed) * 1.6f / 3.6f;
        // A rival between 1 and 2.5 faster gives a negative delta and is left alone.
        if (speedDelta < 0) return;
        Debug.Log("StifleRivalCar " + speedDelta);
        _rival_info.RB.AddForce(_rival_info.CarControl.transform.forward * -speedDelta, ForceMode.VelocityChange);        
    }

    public void PillarCrash(CarInfo _ci, Transform _pillar)
    {
        // Every car that hits a pillar loses a quarter of its speed, as km/h / 3.6 / 4: 72 km/h is
        // 20 m/s, so 5 m/s is removed. Only the player car plays the crash sound.
        if (_ci == UserCarInfo)
        {
            RaceSoundController.Instance.PlayCrash();            
        }

        // Получаем текущую силу, которую имеет автомобиль - количество км/ч / 3.6
        _ci.RB.AddForce(_ci.CarControl.transform.forward * -(_ci.CarControl.CurrentSpeedKMH / 3.6f / 4), ForceMode.VelocityChange);

        // Pillars tagged JustPillar stay in place; any other pillar is hidden and replaced by a
        // loose copy.
        string pillar_tag = _pillar.gameObject.tag;
        if (pillar_tag == "JustPillar")
        {
            return;
        }
        _pillar.gameObject.SetActiveRecursively(false);

        // Pattern 0 replaces StreetLamp pillars and pattern 1 every other tag; the copy takes the
        // parent, position, rotation and scale of the pillar it replaces.
        GameObject pr                       = (GameObject)Instantiate(PillarsPatterns[pillar_tag == "StreetLamp" ? 0 : 1]);
        pr.SetActiveRecursively(true);
        pr.transform.parent                 = _pillar.parent;
        pr.transform.position               = _pillar.position;
        pr.transform.rotation               = _pillar.rotation;
        pr.transform.localScale             = _pillar.localScale;
        
        // The copy gets a 50 kg rigidbody and its own BoxCollider is made solid, so it falls and
        // collides; it is destroyed 5 seconds later.
        Rigidbody rb                        = pr.AddComponent<Rigidbody>();
        rb.mass                             = 50;
        BoxCollider bc = pr.GetComponent<BoxCollider>();
        bc.isTrigger = false;        

        Destroy(pr, 5);
    }     

    #endregion
    
    #region Метод взаимодействия с хайдингом

    /// <summary>
    /// Hides a trigger and remembers it; ReactivateHidedTriggers turns every remembered trigger
    /// back on but does not clear the list.
    /// </summary>
    public void RegisterHidedTrigger(GameObject _trigger)
    {
        _trigger.SetActiveRecursively(false);
        NitroHidedTriggers.Add(_trigger);
    }

    public void ReactivateHidedTriggers()
    {
        for (int i = 0; i < NitroHidedTriggers.Count; i++)
        {
            NitroHidedTriggers[i].SetActiveRecursively(true);
        }
    }
    #endregion

    #region Метод манипуляции с гонками
        
    /// <summary>
    /// Each pickup adds 0.4, capped at 3: from empty, 7 pickups give 2.8 and the 8th reaches the
    /// cap.
    /// </summary>
    public void IncreaseUserNitroValue()
    {
        RaceSoundController.Instance.PlayNitroPickup();
        float percent_from_line = 0.4f;
        UserNitroPickedCount++;

        // In the tutorial, exactly the third pickup shows stage 1 and marks the nitro stage as
        // passed.
        if (TutorialActive && UserNitroPickedCount == 3)
        {
            TutorialControl.ShowStage(1);
            TutorialNitroStagePassed = true;
        }
        UserNitroValue += percent_from_line;
        UserNitroValue = Mathf.Min(UserNitroValue, 3);
        UIWrap.UpdateUserNitroValueLine(UserNitroValue);        
    }

    /// <summary>
    /// Called for AI cars finishing; the resulting count becomes the player's zero-based place in
    /// SetFinishRank.
    /// </summary>
    public void IncreaseAiFinishRank()
    {
        FinishRankCounter++;
    }

    // _rank - место финиша
    public void SetFinishRank(int _rank)
    {
        Debug.Log("SetFinishRank " + _rank + ", FinishRankCounter: " + FinishRankCounter);
        // The passed rank is replaced by FinishRankCounter, a zero-based place: 0 is a win, and
        // two earlier AI finishes give 2.
        _rank = FinishRankCounter;
        AfterRaceInfo ARD   = new AfterRaceInfo();
        ARD.FinishN         = _rank;
        ARD.RaceIndex       = BeforeRaceData.RaceIndex;
        ARD.ClassIndex      = (int)BeforeRaceData.FullData.Class;
        float PrizeMoney    = 0f;
        float PrizeRP       = 100;
        // Only places 0 to 2 index PrizeCost and PrizeRPs; lower places get no money and 100 RP.
        if (_rank < 3)
        {
            PrizeMoney      = BeforeRaceData.PrizeCost[_rank];
            PrizeRP         = BeforeRaceData.PrizeRPs[_rank];
        }
        ARD.AdditionRP      = new SecFloat(PrizeRP, 10);

        float UserRP        = BeforeRaceData.UserRP;
        float UserNewRP     = BeforeRaceData.UserRP + PrizeRP;
        // ulev is the current level, whose RP band runs from RPforL[ulev − 2] (0 for level 1) to
        // RPforL[ulev − 1]; with a band from 100 to 300 and 200 RP, start_fill is 0.5.
        int ulev            = MiddleSceneData.CalculateUserLevel(UserRP);
        int new_lev         = MiddleSceneData.IsNewLevelAchieved(UserRP, PrizeRP);
        int[] RPforL        = MiddleSceneData.RPForLevels();
        float RPsmin        = 0;
        float RPsmax        = 0;
        if (ulev > 1) 
        {
            RPsmin          = RPforL[ulev - 2];
        }
        RPsmax              = RPforL[ulev - 1];
                
        float start_fill    = (UserRP - RPsmin) / (RPsmax - RPsmin);
        float end_fill      = 0;
        
        // When a level is gained, end_fill goes past 1: it is 1 plus the fraction reached inside
        // the new level's band. With that band running from 300 to 600 and 450 RP after the race,
        // end_fill is 1.5.
        if (new_lev != -1) 
        {
            AnalyticsController.Instance.SendEvent("story", "achieve_new_level" + new_lev);
            end_fill        = 1 + (UserNewRP - RPforL[new_lev - 2]) / (RPforL[new_lev - 1] - RPforL[new_lev - 2]);
        }
        else
        {
            end_fill        = (UserNewRP - RPsmin) / (RPsmax - RPsmin);
        }

        ARD.NewLevel        = new_lev;
        Debug.Log("SP + EP = " + start_fill + " + " + end_fill + " - nl: " + new_lev);
        // Only place 0 counts as a win; a win extends the win streak, and any other place extends
        // the lose streak.
        bool win_completed  = _rank == 0;
        if (win_completed)
        {
            IncreaseRaceWinCount();
        }
        else
        {
            IncreaseRaceLoseCount();
        }

        List<FinishRacerInfo> FFL   = new List<FinishRacerInfo>();
        int player_index            = -1;
        // Builds one entry per racer in RankManager order; a rival object named Rival3 gets ID 3,
        // and the object named Player gets −1, so every racer name has to be one of these two
        // forms.
        for (int i = 0; i < RankManager.instance.totalRacers; i++)
        {
            GameObject racer    = RankManager.instance.racerRanks[i].racer;
            string name         = racer.name;
            FinishRacerInfo FI  = new FinishRacerInfo();
            if (name != "Player")
            {
                FI.ID           = int.Parse(racer.name.Replace("Rival", string.Empty));
            }
            else
            {                
                player_index    = i;
                FI.ID           = -1;
            }
            FFL.Add(FI);
        }

        // If RankManager puts the player at a different index than _rank, the player's entry is
        // moved to index _rank: a player at index 2 with _rank 0 ends up first, and the rivals
        // shift down one place.
        if (player_index != _rank)
        {
            Debug.Log("Correct finish rank " + player_index + " -> " + _rank);
            FFL.RemoveAt(player_index);
            FinishRacerInfo FiL = new FinishRacerInfo();
            FiL.ID = -1;
            FFL.Insert(_rank, FiL);
        }


        // The results panel, analytics and AfterRaceData are filled before the story or girl
        // reaction is chosen.
        UIWrap.FillRaceResultsPanel(win_completed, ulev, start_fill, end_fill, PrizeMoney, PrizeRP, FFL);
        SendAnalyticsInfo(win_completed ? 1 : 0);
        // Статистика после гонки останется у конечной сцены, отправленной в гонку
        MiddleSceneData.AfterRaceData                                   = ARD;
        GirlOrStoryHandler(new_lev, win_completed);
    }

    /// <summary>
    /// Same waiting behaviour as the public DelaySmth, with the time given first.
    /// </summary>
    IEnumerator DelaySmth(float _time, System.Action _act)
    {
        yield return new WaitForSeconds(_time);
        _act();
        yield return null;
    }



    /// <summary>
    /// When the stored race count is below 1, the restart and exit buttons are removed, and at
    /// exactly 0 the Before1Race story plays with the race manager in story mode until its
    /// callback.
    /// </summary>
    public void StartRaceStoryCheck()
    {        
        int races_count = PlayerPrefs.GetInt("RacesCount", 0);

        if (races_count < 1)
        {
            UIWrap.DestroyRestartAndExitButton();
            if (races_count == 0)
            {
                RaceManagerComp.SetStorySceneActive(true);
                
                StoryDB.MakeStoryScene(StorySceneE.Before1Race, delegate() 
                {
                    RaceManagerComp.SetStorySceneActive(false);                    
                });
            }
        }
        else
        {
            // Later races play a DLC story scene only when the race has a DLC set and StoryDB
            // returns a scene for its DLC race count.
            DLCEnum dlcs            = BeforeRaceData.DLCStory;
            if (dlcs != DLCEnum.None)
            {
                int raceCount       = BeforeRaceData.DLCRaceCount;
                StoryScene SS = StoryDB.CheckDLCStory(dlcs, raceCount);
                if (SS != null)
                {
                    RaceManagerComp.SetStorySceneActive(true);

                    StoryDB.MakeStoryScene(SS, delegate()
                    {
                        RaceManagerComp.SetStorySceneActive(false);
                    });
                }
            }
        }
    }

    /// <summary>
    /// Chooses what follows the results: fixed story scenes for race counts 0 and 1, the final
    /// cutscene when FinalRace is set, a level-up scene for new levels 2 to 9, and otherwise a win
    /// or lose phrase from the current girl.
    /// </summary>
    public void GirlOrStoryHandler(int _new_level, bool _win)
    {
        int races_count         = PlayerPrefs.GetInt("RacesCount", 0);
        // Story scenes are wrapped in these two actions: story mode on with the race banner
        // hidden, then story mode off with the banner shown again.
        System.Action SSActivator     = delegate() 
        {
            RaceManagerComp.SetStorySceneActive(true);
            ExternalController.Instance.AdControl.VisibleRaceBanner(false);
        };
        System.Action SSDeactivator   = delegate() 
        {
            RaceManagerComp.SetStorySceneActive(false);
            ExternalController.Instance.AdControl.VisibleRaceBanner(true);
        };

        // On the first race, the results window is forced closed, After1RaceWithTrouble plays on a
        // win and After1RaceWithoutTrouble otherwise, and the scene then exits.
        if (races_count == 0)
        {
            SSActivator();

            RaceUI.instance.SetForcedRaceResultWindowCloseState();

            StoryDB.MakeStoryScene((_win ? StorySceneE.After1RaceWithTrouble : StorySceneE.After1RaceWithoutTrouble), delegate() 
            {
                SSDeactivator();
                FindObjectOfType<RaceUI>().Exit();
            });            
        }
        else if (races_count == 1)
        {
            SSActivator();
            StoryDB.MakeStoryScene(StorySceneE.After2Race, delegate()
            {
                SSDeactivator();
            });
        }
        else
        {
            // Если финальная гонка, то запускаем триггер фильма, предопределенный
            // Если будет выиграна фин. гонка, то поймать особый триггер 
            if (PlayerPrefs.GetInt("FinalRace", 0) == 1)
            {
                // FinalRace is cleared before Level9AfterRace plays, so the final cutscene runs
                // once per setting of the flag.
                PlayerPrefs.SetInt("FinalRace", 0);
                PlayerPrefs.Save();                
                SSActivator();
                StoryDB.MakeStoryScene(StorySceneE.Level9AfterRace, delegate()
                {
                    SSDeactivator();
                    FindObjectOfType<RaceUI>().Exit();
                });
            }
            else
            {
                System.Action<bool>PhraseFromCurrentGirl = delegate(bool __win) 
                {
                    string phrase               = Localiz.GetRandomGirlPhrase(__win ? GirlPhraseTypeE.Win : GirlPhraseTypeE.Lose);                    
                    UIWrap.ShowGirl(MiddleSceneData.BeforeRaceData.CurrentGirlID, phrase);
                    Debug.Log("PhraseFromCurrentGirl" + __win);
                };

                List<GirlInfo>   GirlsList  = GirlsDB.Girls;
                if (_new_level != -1)
                {                    
                    // Level scenes are found by name, so new level 4 parses "Level4"; a new level
                    // outside 2 to 9 (other than −1) shows nothing at all.
                    if (_new_level >= 2 && _new_level <= 9)
                    {
                        string level_info           = "Level" + _new_level;
                        StorySceneE level_achieved  = (StorySceneE)System.Enum.Parse(typeof(StorySceneE), level_info);
                        SSActivator();
                        StoryDB.MakeStoryScene(level_achieved, delegate()
                        {
                            // Level 9 sets FinalRace and restarts without calling SSDeactivator;
                            // level 6 sets NewGirlAvailable and exits; levels below 6 introduce
                            // the girl whose NeedLevel matches; levels 7 and 8 show the current
                            // girl's phrase.
                            if (_new_level == 9)
                            {                                
                                PlayerPrefs.SetInt("FinalRace", 1);
                                PlayerPrefs.Save();
                                FindObjectOfType<RaceUI>().Restart();
                            }
                            else 
                            {
                                SSDeactivator();
                                if (_new_level == 6)
                                {
                                    PlayerPrefs.SetInt("NewGirlAvailable", 1);
                                    PlayerPrefs.Save();
                                    FindObjectOfType<RaceUI>().Exit();
                                }
                            }                            
                            if (_new_level < 6)
                            {
                                GirlInfo GI                 = GirlsList.Find(delegate(GirlInfo _g) { return _g.NeedLevel == _new_level; });
                                string phrase               = Localiz.GetRandomGirlPhrase(GirlPhraseTypeE.Meet);
                                
                                UIWrap.ShowGirl(GI.ID_Name, phrase);
                                Debug.Log("PhraseFromNewGirl");
                                PlayerPrefs.SetInt("NewGirlAvailable", 1);
                                PlayerPrefs.Save();
                            }
                            else if (_new_level != 6 && _new_level != 9) 
                            {
                                PhraseFromCurrentGirl(_win);
                            }
                        });
                    }
                }
                else
                {
                    PhraseFromCurrentGirl(_win);
                }
            }             
        }
    }
		
	/// <summary>
	/// Stores _time when nothing is saved yet (0) or when it beats the saved time, and returns
	/// whether it did; the key joins the loaded level name, reverse mode and race class, matching
	/// the key in GetBestTime.
	/// </summary>
	public bool CheckSaveBestTime(float _time)
    {
        float best_time = GetBestTime();
        if (best_time == 0 || best_time > _time)
        {
            string name = "BestTime" + Application.loadedLevelName.ToString() + BeforeRaceData.ReverseMode.ToString() + BeforeRaceData.RaceClass.ToString();
            PlayerPrefs.SetFloat(name, _time);
            PlayerPrefs.Save();
            return true;
        }
        return false;
    }
    
    public float GetBestTime()
    {
        // Returns 0 without pre-race data, the same value that means no best time has been saved
        // yet.
        if (BeforeRaceData == null)
        {
            return 0;
        }

        string name     = "BestTime" + Application.loadedLevelName.ToString() + BeforeRaceData.ReverseMode.ToString() + BeforeRaceData.RaceClass.ToString();
        return PlayerPrefs.GetFloat(name, 0);
    }
    #endregion

    /// <summary>
    /// ForceDisabledReturnButton is never cleared in this class, and once set it stops Update's
    /// return-button checks for the rest of the race.
    /// </summary>
    public void SetForceDisabledReturnButton()
    {
        ForceDisabledReturnButton = true;
        UIWrap.VisibleReturnButton(false);
    }
        
    #region Основной метод MonoBehaviour

    /// <summary>
    /// Reads UserCarInfo, OpponentsCars and BeforeRaceData every frame, so it depends on
    /// AfterRaceBuildHandler having run with pre-race data.
    /// </summary>
    public void Update()
    {
        float userCompetition               = UserCarInfo.StatControl.raceCompetition;
        // deltaDistanceToCompet is the full race length (lap distance times laps), and
        // raceCompetition is used as a percentage of it.
        float deltaDistanceToCompet         = RaceManager.instance.raceDistance * BeforeRaceData.LapCount;        

        // Сортировка по рейтингу       
        // Rivals are sorted by rank every frame, so index 0 is the best-placed rival and the last
        // index is the worst. The power weights below depend on this order.
        OpponentsCars.Sort(delegate(CarInfo _a, CarInfo _b) { return _a.StatControl.rank.CompareTo(_b.StatControl.rank); });
        // Rank 1 is first; last place is the number of rivals plus one.
        bool userOnFirstPosition            = UserCarInfo.StatControl.rank == 1;
        bool userOnLastPosition             = UserCarInfo.StatControl.rank == OpponentsCars.Count + 1;
        // These defaults apply to any difficulty other than Medium and Hard: a gap is measured in
        // steps of 100 m weighted by 0.3, while Medium uses 65 m and 0.5 and Hard uses 30 m and
        // 1.5.
        float roadMetersAverageToAccel      = 100;
        float comparablePowerCoeficient     = 0.3f;
        float compensationRivalFromFirst    = 0f;

        if (RaceDiffLevel == RaceDiffE.Medium)
        {
            roadMetersAverageToAccel        = 65;
            comparablePowerCoeficient       = 0.5f;
        }
        if (RaceDiffLevel == RaceDiffE.Hard)
        {
            compensationRivalFromFirst      = 0f;
            roadMetersAverageToAccel        = 30;
            comparablePowerCoeficient       = 1.5f;
        }
        // Weights by sorted rival index: with three rivals the best-placed keeps full power and
        // the others get 0.8 and 0.65; any other count uses 1 and 0.65.
        float[] rivalPowerWeights;
        if (OpponentsCars.Count == 3)
        {
            rivalPowerWeights               = new float[] { 1f, 0.8f, 0.65f };
        }
        else
        {
            rivalPowerWeights               = new float[] { 1f, 0.65f };
        }

        float powerCoefForWinningCarFromOpp = 1f;

        // Кол-во вовращаемых метров в какие-то там единицы времени, через квадроэквация
        float userMaximumBoost              = 500f;

        // While the player leads, rivals get more torque in proportion to the player's lead over
        // the best rival: on Hard, a 20 m lead gives 1 + 20 / 30 × 1.5 = 2 and a boost of 500 × (1
        // + 2 × 0.8) = 1300. The factor is capped at 3.
        if (userOnFirstPosition)
        {
            CarInfo firstOpp                = OpponentsCars[0];
            // Исследование места второго соперника
            float secondRivalCompet         = firstOpp.StatControl.raceCompetition;
            // На сколько далеко второй соперник отстает от игрока (отрицательное), которое плохо
            // Переводим разницу стобальных процентов к метрам дистанции
            float RaceDCinMeter             = (userCompetition - secondRivalCompet) / 100 * deltaDistanceToCompet;
            // compensationRivalFromFirst is 0 on every difficulty here, so the lead is used as it
            // is; a negative lead is clamped to 0.
            RaceDCinMeter                   -= compensationRivalFromFirst;
            if (RaceDCinMeter < 0) RaceDCinMeter = 0;
            // Если маленькая вариация разницы между машинами, то не стоит мутить остальную машину
            if (RaceDCinMeter > 0)
            {
                powerCoefForWinningCarFromOpp = 1 + RaceDCinMeter / roadMetersAverageToAccel * comparablePowerCoeficient;
                if (powerCoefForWinningCarFromOpp > 3) powerCoefForWinningCarFromOpp = 3;

                // Дополнительно следует улучшить буст, если, машинка игрока в лидерах
                userMaximumBoost            = 500 * (1 + powerCoefForWinningCarFromOpp * 0.8f);
            }
        }
        else if (userOnLastPosition)
        {
            // Исследование места предпоследнего противника, оценка рейтинга превосходства игрока
            CarInfo lastOpp                 = OpponentsCars[OpponentsCars.Count - 1];
            // While the player is last, rivals are slowed by 0.3 per 100 m of deficit to the last
            // rival: 100 m behind gives 0.7, and the factor stops at 0.2, reached at about 267 m.
            float beforeLastRivalCompet     = lastOpp.StatControl.raceCompetition;
            float RaceDCinMeter             = (userCompetition - beforeLastRivalCompet) / 100 * deltaDistanceToCompet;
            // Если отрицательное, то у нас из-за плохих обстоятельств все на нашей голове
            // Если со-ники время не теряют, а мы уже обоср. себя, то они будут ближе сараев проноситься, нужно тормозить их                        
            // ) - на 100 метров отставало 0.3 * 3 коэффициента, сложно вычислить что-либо
            if (RaceDCinMeter < 0)
            {
                powerCoefForWinningCarFromOpp += RaceDCinMeter / 100 * 0.3f;
                // Штраф более чем на 60%
                if (powerCoefForWinningCarFromOpp < 0.2f)
                {
                    powerCoefForWinningCarFromOpp = 0.2f;
                }
            }
        }

        // Each rival's hide state depends on its distance to the camera (within 10 and within 60
        // units). Its torque is weight × BasePower × factor: the second of three rivals with
        // BasePower 400 and factor 2 gets 0.8 × 400 × 2 = 640.
        for (int i = 0; i < OpponentsCars.Count; i++)
        {
            
            CarInfo rival           = OpponentsCars[i];

            
            // Вычисляем, стоит ли сокрывать машину
            Vector3 carPos          = rival.CarControl.transform.position;
            float distToCam         = Vector3.Distance(carPos, PlayerCamera.transform.position);
            rival.UpdateHideObjVisState(distToCam <= 10, distToCam <= 60);
        

            float useCarPower       = rivalPowerWeights[i] * rival.BasePower;
            rival.CarControl.engineTorque = useCarPower * powerCoefForWinningCarFromOpp; // Torque

            // Новый буст соперника            
            
        
            rival.CarControl.boost        = userMaximumBoost; // Boost
        }                 
                
        // The return-to-road checks below run once every 0.2 seconds, not every frame.
        if (ReturnToRoadTimer > 0)
        {
            ReturnToRoadTimer -= Time.deltaTime;
        }
        ExamineSpeedPercentTimer    -= Time.deltaTime;
        if (ExamineSpeedPercentTimer < 0 && !ForceDisabledReturnButton)
        {            
            float userSpeedKMH          = UserCarController.CurrentSpeedKMH;

            // The button appears only after 10 seconds of lap time and before the finish, either
            // when the car is at or below 10 km/h with the respawn timer run out, or when it has
            // fallen below y −60 at any speed. Otherwise it is hidden once the speed is above 10
            // and the car is above y −60.
            if (!ReturnButtonVis && UserCarInfo.StatControl.totalLapTimeCounter > 10 && !UserCarInfo.StatControl.finishedRace)
            {                
                // Если перевернулись, то отключить автовумолчие для замены кнопки возврата на трассу, если в воздухе сначала, то стопит повышение в единицу
                if (userSpeedKMH <= 10 && ReturnToRoadTimer <= 0 || UserCarInfo.TF.position.y < -60)
                {                    
                    UIWrap.VisibleReturnButton(true);
                    ReturnButtonVis         = true;
                }
            }
            else {
                if (userSpeedKMH > 10)
                {
                    if (UserCarInfo.TF.position.y > -60)
                    {
                        UIWrap.VisibleReturnButton(false);
                        ReturnButtonVis     = false;
                    }                    
                    
                }
            }
            ExamineSpeedPercentLastValue    = userSpeedKMH;
            ExamineSpeedPercentTimer        = 0.2f;
        }
        
        #region Нитро и собирание

        if (NitroEnabled)
        {
            // Drain is 0.3 per second times (1 − NitroDurationBonus); at zero, nitro switches off,
            // the player's boost returns to 500 and the reserve is clamped to 0.
            UserNitroValue              -= Time.deltaTime * 0.3f * (1 - NitroDurationBonus);
            if (UserNitroValue <= 0)
            {
                DisableUserNitro();
                UserCarInfo.CarControl.boost = 500; 
                UserNitroValue          = 0;
            }
            UIWrap.UpdateUserNitroValueLine(UserNitroValue);
            // The forward push per second is (2.5 − 0.1 × CarLevel) × (1 + 0.5 × NitroLevel): car
            // level 5 with nitro level 2 gives 2 × 2 = 4 m/s each second.
            UserCarInfo.RB.AddForce(UserCarInfo.TF.forward * ((2.5f + BeforeRaceData.CarLevel * -0.1f) * (1 + BeforeRaceData.NitroLevel * 0.5f) * Time.deltaTime), ForceMode.VelocityChange);
        }
        #endregion
        
        #region Debug controls
        if (Input.GetKeyUp(KeyCode.I))
        {
            UserCarInfo.StatControl.CompleteRace(true);
            SetFinishRank(1);          
        }
        if (Input.GetKeyUp(KeyCode.L))
        {
            OpponentsCars[0].StatControl.CompleteRace(false);
            UserCarInfo.StatControl.CompleteRace(true);
            SetFinishRank(2);
        }

        if (Input.GetKeyUp(KeyCode.Q))
        {
            Rigidbody[] RBS         = FindObjectsOfType<Rigidbody>();
            Car_Controller[] CCS    = FindObjectsOfType<Car_Controller>();

            for (int i = 0; i < RBS.Length; i++)
            {
                RBS[i].isKinematic  = true;
            }
            for (int i = 0; i < CCS.Length; i++)
            {
                CCS[i].enabled      = false;
            }
            FindObjectOfType<PlayerCamera>().enabled = false;
            ScreenCaptureMode       = true;
        }
        #endregion

        // Objects around the user car are hidden while the camera's DAngleValue is more than 7 in
        // either direction.
        if (PlayerCameraComp != null) UserCarInfo.UpdateUserHideObjectVisState(Mathf.Abs(PlayerCameraComp.DAngleValue) > 7);        
    }

    /// <summary>
    /// Completes the race for the player; the place again comes from FinishRankCounter.
    /// </summary>
    public void ForcedCompleteRace()
    {
        UserCarInfo.StatControl.CompleteRace(true);
        SetFinishRank(1);
    }

    /// <summary>
    /// True only for points in front of the camera and strictly inside the viewport, between 0 and
    /// 1 on both axes.
    /// </summary>
    public bool PointInFOV(Vector3 _pos)
    {
        Vector3 screenPoint     = PlayerCamera.WorldToViewportPoint(_pos);
        return screenPoint.z > 0 && screenPoint.x > 0 && screenPoint.x < 1 && screenPoint.y > 0 && screenPoint.y < 1;
    }

    #region Методы взаимодействия с Nitro

    /// <summary>
    /// Clears the tutorial stages when the tutorial is waiting for nitro input, then turns on the
    /// nitro sound, particles, the flag read by Update and the camera's nitro mode;
    /// DisableUserNitro undoes the same four.
    /// </summary>
    public void EnableUserNitro()
    {
        if (TutorialController.Active && TutorialController.WaitNitroInput)
        {
            FindObjectOfType<TutorialController>().HideAllStages();
        }        
        RaceSoundController.Instance.EnableNitro();
        UserCarInfo.VisTunControl.SwitchNitroParticles(true);
        NitroEnabled            = true;
        PlayerCamera.GetComponent<PlayerCamera>().EnableNitro();
    }

    public void DisableUserNitro()
    {
        RaceSoundController.Instance.DisableNitro();
        UserCarInfo.VisTunControl.SwitchNitroParticles(false);        
        NitroEnabled            = false;
        PlayerCamera.GetComponent<PlayerCamera>().DisableNitro();
    }
    #endregion

    #region Методы рассчета телодвижений соперников/ARTIFICAL INTELLIGENCE
    /// <summary>
    /// Picks _count distinct IDs from 0 to _limit − 1 and stores them in RacersIDs. IDs 11 and 12
    /// are skipped except when the race count is below 1 or the final race is set, so _limit must
    /// leave enough allowed IDs for the loops to finish.
    /// </summary>
    public int[] GenerateRivalPhtoIDs(int _count, int _limit)
    {
        Debug.Log("GenerateRivalPhtoIDs ");
        List<int> ids                       = new List<int>();
        int races_count                     = PlayerPrefs.GetInt("RacesCount", 0);
        bool final_race_choosed             = PlayerPrefs.GetInt("FinalRace", 0) == 1;
        bool force_rider_id                 = races_count < 1 || final_race_choosed;
        for (int i = 0; i < _count; i++)
        {
            int take_rider;
            do 
            {
                do {
                    take_rider              = Random.RandomRange(0, _limit); 
                } 
                while (ids.Contains(take_rider));                
                // Если номера девушек уже разлочены, то проверка неактуальна
            }
            while (!force_rider_id && (take_rider == 11 || take_rider == 12));

            ids.Add(take_rider);
        }

        // In those forced cases, if the forced ID was not drawn, it replaces the last ID in the
        // list.
        if (force_rider_id)
        {
            int forced_id               = 0;
            if (races_count == 0 || final_race_choosed)
            {
                forced_id               = 12;
            }
            if (!ids.Contains(forced_id))
            {
                // The first race and the final race set forced_id to 12; all other cases keep
                // 0.
                ids[ids.Count - 1]      = forced_id;
            }
        }
        RacersIDs                       = ids.ToArray();
        return RacersIDs;
    }    
    #endregion

    #region Внутриигровая статистика

    /// <summary>
    /// Win and lose streaks are kept in PlayerPrefs; each result extends its own streak and resets
    /// the other to 0.
    /// </summary>
    public void IncreaseRaceWinCount()
    {
        int raceWinCount    = PlayerPrefs.GetInt("WinCountInARow", 0);
        PlayerPrefs.SetInt("WinCountInARow", raceWinCount + 1);
        PlayerPrefs.SetInt("LoseCountInARow", 0);
        PlayerPrefs.Save();
    }

    public void IncreaseRaceLoseCount()
    {
        int raceLoseCount               = PlayerPrefs.GetInt("LoseCountInARow", 0);
        PlayerPrefs.SetInt("LoseCountInARow", raceLoseCount + 1);
        PlayerPrefs.SetInt("WinCountInARow", 0);
        PlayerPrefs.Save();
    }
    #endregion
    #endregion
}
