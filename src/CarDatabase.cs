/*
 * Holds a fixed catalogue of cars and builds name-keyed lookups and the player's owned-car list
 * from it. InitCarDataList fills CarsData, appends each name to CarsCollection and refills the
 * static sound and wheel dictionaries. Init then matches each saved car to a catalogue entry by
 * name, so InitCarDataList must run before it. GetCarsByClass and GetCarsByLevel filter the
 * catalogue and return only the matching names, in catalogue order. CarsCollection is only
 * appended to and never created here, so it must already be non-null when InitCarDataList runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarDatabase:MonoBehaviour
{
    /// <summary>
    /// Catalogue filled by InitCarDataList; Init and both lookup methods read it, so they depend on
    /// that call having run.
    /// </summary>
    public List<CarDBInfo> CarsData;

    /// <summary>
    /// Rebuilt from scratch on every Init call, so earlier contents are discarded.
    /// </summary>
    public List<CarGameInfo> BuyedCars;
    /// <summary>
    /// Not cleared by InitCarDataList, so each further call appends every name again.
    /// </summary>
    public List<string> CarsCollection;

    /// <summary>
    /// Static, so one table is shared by every instance, and each InitCarDataList call replaces it;
    /// keyed by car name.
    /// </summary>
    public static Dictionary<string, CarSoundType> CarSoundsData;
    /// <summary>
    /// Keyed by car name like the sound table; each value holds only the tyre type and disk ID of
    /// the car's wheel data.
    /// </summary>
    public static Dictionary<string, CarWheelInfo> CarWheelsData;

    public void InitCarDataList()
    {
        // Names are the key for every lookup in this class and must stay unique: a repeated name
        // would make the dictionary Add calls below throw.
        CarsData = new List<CarDBInfo>
        {
            new CarDBInfo("Kopeyka", 1, 100, 10, new DefWheelData(13, 2, 23), new SuspensionLimits(-0.045f, 0.12f), CarSoundType.Simple, DLCEnum.None),
            new CarDBInfo("Semerka", 2, 200, 31, new DefWheelData(13, 2, 23), new SuspensionLimits(-0.040f, 0.08f), CarSoundType.Simple, DLCEnum.None),
            new CarDBInfo("Stalin", 3, 300, 62, new DefWheelData(14, 2, 24), new SuspensionLimits(-0.045f, 0.09f), CarSoundType.Muscle, DLCEnum.None),
            new CarDBInfo("Bandit", 3, 350, 80, new DefWheelData(15, 2, 24), new SuspensionLimits(-0.06f, 0.08f), CarSoundType.Muscle, DLCEnum.Europe),
            new CarDBInfo("Destroyer", 4, 400, 105, new DefWheelData(16, 2, 25), new SuspensionLimits(-0.06f, 0.125f), CarSoundType.Muscle, DLCEnum.None),
            new CarDBInfo("Rabbit MK2", 4, 450, 125, new DefWheelData(13, 2, 23), new SuspensionLimits(-0.03f, 0.06f), CarSoundType.V6Tuner, DLCEnum.None),
            new CarDBInfo("Desyatka", 5, 500, 149, new DefWheelData(13, 2, 23), new SuspensionLimits(-0.025f, 0.08f), CarSoundType.V6Tuner, DLCEnum.None),
            new CarDBInfo("Brichka", 6, 600, 212, new DefWheelData(13, 2, 23), new SuspensionLimits(-0.08f, 0.05f), CarSoundType.V6Tuner, DLCEnum.None),
            new CarDBInfo("Stratum", 6, 620, 244, new DefWheelData(16, 2, 2), new SuspensionLimits(-0.02f, 0.05f), CarSoundType.V6Tuner, DLCEnum.None),
            new CarDBInfo("Chevelle", 6, 650, 250, new DefWheelData(19, 0, 27), new SuspensionLimits(-0.035f, 0.05f), CarSoundType.Muscle, DLCEnum.USA),
            new CarDBInfo("Admiral", 7, 670, 277, new DefWheelData(16, 2, 20), new SuspensionLimits(-0.035f, 0.05f), CarSoundType.V6Tuner, DLCEnum.None),
            new CarDBInfo("Vesta", 7, 700, 284, new DefWheelData(13, 0, 7), new SuspensionLimits(-0.035f, 0.05f), CarSoundType.V6Tuner, DLCEnum.None),
            new CarDBInfo("Alpha", 7, 705, 287, new DefWheelData(16, 1, 1), new SuspensionLimits(-0.04f, 0.07f), CarSoundType.V6Tuner, DLCEnum.Europe),
            new CarDBInfo("Intruder", 7, 707, 289, new DefWheelData(16, 1, 6), new SuspensionLimits(-0.025f, 0.06f), CarSoundType.V6Tuner, DLCEnum.None),
            new CarDBInfo("Banshee", 7, 710, 290, new DefWheelData(17, 1, 22), new SuspensionLimits(-0.025f, 0.05f), CarSoundType.V6Tuner, DLCEnum.Japan),
            new CarDBInfo("Sentinel", 7, 720, 291, new DefWheelData(18, 2, 5), new SuspensionLimits(-0.066f, 0.06f), CarSoundType.V6Tuner, DLCEnum.Europe),
            new CarDBInfo("Landstalker", 7, 725, 293, new DefWheelData(17, 2, 20), new SuspensionLimits(-0.04f, 0.08f), CarSoundType.V6Tuner, DLCEnum.None),
            new CarDBInfo("Ninja", 7, 730, 296, new DefWheelData(17, 2, 10), new SuspensionLimits(-0.04f, 0.05f), CarSoundType.V6Tuner, DLCEnum.Japan),
            new CarDBInfo("Supreme", 7, 750, 303, new DefWheelData(18, 1, 7), new SuspensionLimits(-0.025f, 0.06f), CarSoundType.V6Tuner, DLCEnum.Japan),
            new CarDBInfo("Bullet", 8, 760, 308, new DefWheelData(17, 2, 22), new SuspensionLimits(-0.036f, 0.06f), CarSoundType.V6Tuner, DLCEnum.Europe),
            new CarDBInfo("Patriot", 8, 765, 310, new DefWheelData(16, 2, 3), new SuspensionLimits(-0.06f, 0.09f), CarSoundType.V6Tuner, DLCEnum.None),
            new CarDBInfo("Premier", 8, 770, 312, new DefWheelData(18, 2, 18), new SuspensionLimits(-0.04f, 0.04f), CarSoundType.V6Tuner, DLCEnum.Europe),
            new CarDBInfo("Contender", 8, 790, 319, new DefWheelData(18, 1, 3), new SuspensionLimits(-0.06f, 0.05f), CarSoundType.V6Tuner, DLCEnum.Europe),
            new CarDBInfo("Mustang", 8, 800, 324, new DefWheelData(17, 1, 16), new SuspensionLimits(-0.05f, 0.05f), CarSoundType.Muscle, DLCEnum.USA),
            new CarDBInfo("Infernus", 8, 820, 332, new DefWheelData(19, 1, 3), new SuspensionLimits(-0.04f, 0.06f), CarSoundType.Muscle, DLCEnum.USA),
            new CarDBInfo("Infinity", 8, 840, 332, new DefWheelData(19, 0, 7), new SuspensionLimits(-0.02f, 0.05f), CarSoundType.V6Tuner, DLCEnum.Europe),
            new CarDBInfo("Cheetah", 9, 860, 348, new DefWheelData(20, 0, 20), new SuspensionLimits(-0.03f, 0.05f), CarSoundType.V6Tuner, DLCEnum.Europe),
            new CarDBInfo("Sabre", 9, 880, 356, new DefWheelData(19, 0, 27), new SuspensionLimits(-0.045f, 0.04f), CarSoundType.Muscle, DLCEnum.USA),
            new CarDBInfo("Torino", 9, 900, 364, new DefWheelData(19, 0, 27), new SuspensionLimits(-0.025f, 0.05f), CarSoundType.Muscle, DLCEnum.USA),
            new CarDBInfo("Daytona", 9, 920, 372, new DefWheelData(19, 0, 27), new SuspensionLimits(-0.02f, 0.05f), CarSoundType.Muscle, DLCEnum.USA),
            new CarDBInfo("Thunder", 9, 930, 376, new DefWheelData(18, 0, 2), new SuspensionLimits(-0.04f, 0.09f), CarSoundType.V6Tuner, DLCEnum.USA),
            new CarDBInfo("Fighter", 9, 940, 380, new DefWheelData(18, 2, 2), new SuspensionLimits(-0.04f, 0.09f), CarSoundType.Muscle, DLCEnum.USA),
            new CarDBInfo("Raptor", 9, 950, 384, new DefWheelData(19, 0, 27), new SuspensionLimits(-0.005f, 0.08f), CarSoundType.Muscle, DLCEnum.USA),
            new CarDBInfo("Ironclaw", 10, 970, 392, new DefWheelData(20, 0, 20), new SuspensionLimits(-0.025f, 0.05f), CarSoundType.V6Tuner, DLCEnum.Japan),
            new CarDBInfo("Knight", 10, 990, 401, new DefWheelData(18, 1, 16), new SuspensionLimits(-0.036f, 0.09f), CarSoundType.Muscle, DLCEnum.USA),
            new CarDBInfo("Legend", 10, 990, 402, new DefWheelData(18, 0, 7), new SuspensionLimits(-0.045f, 0.05f), CarSoundType.V6Tuner, DLCEnum.Japan),
            new CarDBInfo("Nagibator", 10, 1000, 405, new DefWheelData(18, 1, 18), new SuspensionLimits(-0.016f, 0.05f), CarSoundType.Exotic, DLCEnum.Europe),
            new CarDBInfo("Volatile", 10, 1020, 407, new DefWheelData(18, 0, 28), new SuspensionLimits(-0.050f, 0.05f), CarSoundType.V6Tuner, DLCEnum.Europe),
            new CarDBInfo("Horizonda", 10, 1037, 412, new DefWheelData(18, 1, 16), new SuspensionLimits(-0.05f, 0.05f), CarSoundType.Exotic, DLCEnum.Europe),
        };
        // Fresh dictionaries on each call keep a second call from throwing on keys that are
        // already present, unlike CarsCollection, which keeps growing.
        CarSoundsData = new Dictionary<string, CarSoundType>();
        CarWheelsData = new Dictionary<string, CarWheelInfo>();
        // One pass keeps the name list and both dictionaries in the same order and with the same
        // set of names as CarsData.
        for (int i = 0; i < CarsData.Count; i++)
        {
            CarsCollection.Add(CarsData[i].Name);
            CarSoundsData.Add(CarsData[i].Name, CarsData[i].SoundType);
            CarWheelsData.Add(CarsData[i].Name, new CarWheelInfo(CarsData[i].WheelData.TyreType, CarsData[i].WheelData.DiskID));
        }
    }

    /// <summary>
    /// Rebuilds the owned-car list from save records by resolving each record's name against
    /// CarsData, so it needs the catalogue filled first.
    /// </summary>
    public void Init(List<CarLoadInfo> _buyed_cars)
    {
        BuyedCars = new List<CarGameInfo>();
        for (int i = 0; i < _buyed_cars.Count; i++)
        {
            CarLoadInfo LoadData = _buyed_cars[i];
            // If no catalogue entry has the saved name, Find returns the default value of
            // CarDBInfo, and that value is passed on as is.
            CarDBInfo CarDatabaseData = CarsData.Find((CarDBInfo _c) => { return _c.Name == LoadData.Name; });
            // The catalogue entry supplies the fixed data; color, swap count, upgrade levels and
            // visual tuning come from the save record.
            BuyedCars.Add(new CarGameInfo(CarDatabaseData,
                                          LoadData.BodyColor,
                                          LoadData.SwapCount,
                                          LoadData.UpgradesLevels,
                                          LoadData.VisTunData.Copy()));
        }
    }

    /// <summary>
    /// Exact match on Class; returns an empty array when no car has that class.
    /// </summary>
    public string[] GetCarsByClass(CarClassEnum _class)
    {
        List<CarDBInfo> FindedCars = CarsData.FindAll((CarDBInfo _c) => { return _c.Class == _class; });
        string[] StringArr = new string[FindedCars.Count];
        for (int i = 0; i < FindedCars.Count; i++)
        {
            StringArr[i] = FindedCars[i].Name;
        }
        return StringArr;
    }

    /// <summary>
    /// Picks the cars whose StartLevel is near the given level, with a wider window at the ends of
    /// the range.
    /// </summary>
    public string[] GetCarsByLevel(int _level)
    {
        // Logs on every call, and the loop below logs each name found.
        Debug.Log("!!! GetCarsByLevel");

        // Levels above 7 are capped at 7; there is no lower cap.
        if (_level > 7)
            _level = 7;
        // At levels 1 and 7 the tolerance is |diff| < 3, so StartLevel may differ by up to 2; at
        // other levels only by up to 1. Example: level 1 matches StartLevel 1 to 3 (Kopeyka,
        // Semerka, Stalin, Bandit); level 9 is capped to 7 and matches StartLevel 5 to 9; level 4
        // matches 3 to 5.
        bool _border_level = _level == 1 || _level == 7;
        List<CarDBInfo> FindedCars = CarsData.FindAll((CarDBInfo _c) => { return Mathf.Abs(_c.StartLevel - _level) < (_border_level ? 3: 2); });
        string[] StringArr = new string[FindedCars.Count];
        for (int i = 0; i < FindedCars.Count; i++)
        {
            StringArr[i] = FindedCars[i].Name;
            Debug.Log(StringArr[i]);
        }
        return StringArr;
    }

}
