/*
 * Collects shared declarations: a parameterless void delegate, many small enumerations with
 * default zero-based numbering, a static class of string constants, and an interface for objects
 * that can render, report a name and report visibility. Nothing here holds state or runs logic;
 * other code switches on these values or implements the interface.
 */
using UnityEngine;


public delegate void DelegateVoidNoParams();

/// <summary>
/// UIWrapController compares ControlSettings.CurrentControlType against Giro and Touch to decide
/// which control panel it shows, so adding a member here leaves both panels hidden for it.
/// </summary>
public enum ControlTypeE
{
    Giro,
    Touch
}

public enum CarClassEnum
{
    HotHatch,
    Sportcars,
    Musclecars,
    Supercars
}

public enum CarSoundType
{
    Simple,
    Muscle,
    V6Tuner,
    Exotic
}

public enum Corner
{
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight
}

public enum DLC_StorySceneType
{
    Normal,
    Extended
}

public enum ELBPrizeListType
{
    AllWithoutDuplicate,
    ForFirstTicket,
    ForAdTicket,
    ForBuyedTicket,
    All
}

public enum ELBPrizeType
{
    Money,
    Car
}

public enum ELootboxWindowState
{
    PlayPanel,
    PrizeList
}

public enum EPurchaseType
{
    MoneyAndRP,
    Tickets,
    DLC,
    UniqueOffers,
    CheapAdDisable
}

public enum EShopSection
{
    MainMenu,
    Money,
    Tickets,
    DLC,
    UOffers,
    AdOffers
}

public enum GirlsE
{
    Carina,
    Carolina,
    Roksolana,
    Ruslana,
    Sabina,
    Taya
}

public enum GirlBonusType
{
    PowerPercent,
    NitroPercent,
    PrizeCostPercent,
    PrizeRPParcent,
    MakeRivalsWeakPercent,
    Beauty
}

public enum GirlPhraseTypeE
{
    Meet,
    Win,
    Lose
}

/// <summary>
/// Being const, these strings are compiled into every caller, so changing a value needs callers
/// rebuilt before they pick it up.
/// </summary>
public static class GPGSIds
{
    public const string leaderboard_best_hothatch_class_time = "YOUR_LEADERBOARD_ID_BEST_HOTHATCH_CLASS_TIME";
    public const string achievement_stylich_man = "YOUR_ACHIEVEMENT_ID_STYLICH_MAN";
    public const string achievement_run_with_musclecars = "YOUR_ACHIEVEMENT_ID_RUN_WITH_MUSCLECARS";
    public const string achievement_first_car = "YOUR_ACHIEVEMENT_ID_FIRST_CAR";
    public const string achievement_armageddon = "YOUR_ACHIEVEMENT_ID_ARMAGEDDON";
    public const string achievement_full_upgrade = "YOUR_ACHIEVEMENT_ID_FULL_UPGRADE";
    public const string achievement_run_with_sportcars = "YOUR_ACHIEVEMENT_ID_RUN_WITH_SPORTCARS";
    public const string achievement_first_upgrade = "YOUR_ACHIEVEMENT_ID_FIRST_UPGRADE";
}

/// <summary>
/// Both alignment enumerations have three members, with Middle as the second, so their numeric
/// values are 0, 1 and 2.
/// </summary>
public enum KGFAlignmentHorizontal
{
    Left,
    Middle,
    Right
}

public enum KGFAlignmentVertical
{
    Top,
    Middle,
    Bottom
}


/// <summary>
/// Implementers supply three independent members: drawing, a name string and a visibility flag.
/// </summary>
public interface KGFIControl
{
    void Render();
    string GetName();
    bool IsVisible();
}
