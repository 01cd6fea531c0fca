/*
 * Runs the visual tuning screen. It previews body kits, disks, neon, suspension, spoilers and
 * paint on the current car, prices each choice and offers to buy it. Open rebuilds the camera sets
 * and the disk and spoiler catalogs, then uses Mode to pick one panel method, so SetMode must be
 * called before Open. Each panel reads the car's tuning data from CC, turns it into switcher
 * indices and builds a section around a handler closure. The handler maps selected indices back
 * into the data, pushes it through CC.UpdateVisTunData and stores the price in CurrentPrice, which
 * BuyTunHandler later asks the player to confirm.
 */
using UnityEngine;
using System.Collections.Generic;

public class VisTunScreen : RT_UIBaseScreen
{

	/// <summary>
	/// Parent transform that every panel builds its section into.
	/// </summary>
	public RectTransform ContainerTF;
    /// <summary>
    /// Lock notice panel, toggled by VisibleLockInfo and hidden again in Close.
    /// </summary>
    public RectTransform LockInfoTF;
    [HideInInspector]
    public VisTunSectionE Mode;
    
    /// <summary>
    /// The one live section; each rebuild destroys the previous one first. Close calls Destroy on
    /// it directly, so it expects Open to have built a section.
    /// </summary>
    private VTUI_SectionStruct CurrentSection;
    private LoadCarsMMController CC;
    /// <summary>
    /// Last price returned by a panel handler; BuyTunHandler reads it when the player buys.
    /// </summary>
    private float CurrentPrice;

    #region Cameras

        /// <summary>
        /// Three camera names per panel type, passed to each section; the disk and spoiler sets
        /// reuse one standard camera each.
        /// </summary>
        private string[] StandartCamerasSet;
        private string[] SpoilersCamerasSet;
        private string[] DiskCamerasSet;

    #endregion

    #region Spoilers_Disks_DB

        /// <summary>
        /// Group catalogs for the spoiler and disk panels. The panels use each info's GroupID as
        /// the group's index in the set switcher and match ResId against the car's saved part IDs.
        /// </summary>
        private SpoilerGroup[] SpoilersDB;
        private DiskGroup[] DiskDB;

    #endregion

    /// <summary>
    /// Runs on every Open, so the camera arrays and both catalogs are recreated each time the
    /// screen opens.
    /// </summary>
    protected override void Build()
    {
        ArrayNameInLocaliz = string.Empty;
        base.Build();

        StandartCamerasSet = new string[3] { "VTC_SS_1", "VTC_SS_2", "VTC_SS_3" };
        DiskCamerasSet = new string[3] { "VTC_D_1", "VTC_D_2", "VTC_SS_3" };
        SpoilersCamerasSet = new string[3] { "VTC_SP_1", "VTC_SP_2", "VTC_SS_1" };

        // Five disk groups; a disk's position inside its group becomes its index in the model
        // switcher.
        DiskDB = new DiskGroup[]
        {
            new DiskGroup("Shtamp", new DiskInfo[]
            {
                new DiskInfo("K1", 2.5f, 25, 0),
                new DiskInfo("K2", 3.9f, 23, 0),
                new DiskInfo("K3", 5.5f, 24, 0),
                new DiskInfo("K4", 7.3f, 26, 0),
                new DiskInfo("K5", 8.7f, 27, 0)
            }),
            new DiskGroup("Space", new DiskInfo[]
            {
                new DiskInfo("K1", 4.2f, 22, 1),
                new DiskInfo("K2", 6.7f, 6, 1),
                new DiskInfo("K3", 8.5f, 2, 1),
                new DiskInfo("K4", 10.3f, 8, 1),
                new DiskInfo("K5", 14.3f, 3, 1),
                new DiskInfo("K6", 17.7f, 16, 1)
            }),
            new DiskGroup("Edge", new DiskInfo[]
            {
                new DiskInfo("K1", 6.3f, 9, 2),
                new DiskInfo("K2", 8.7f, 17, 2),
                new DiskInfo("K3", 11.5f, 4, 2),
                new DiskInfo("K4", 13.4f, 11, 2),
                new DiskInfo("K5", 18.2f, 14, 2),
                new DiskInfo("K6", 22.4f, 13, 2)
            }),
            new DiskGroup("Energy", new DiskInfo[]
            {
                new DiskInfo("K1", 5.5f, 12, 3),
                new DiskInfo("K2", 8.3f, 15, 3),
                new DiskInfo("K3", 11.4f, 19, 3),
                new DiskInfo("K4", 15.7f, 28, 3),
                new DiskInfo("K5", 19.3f, 21, 3),
                new DiskInfo("K6", 24.8f, 10, 3)
            }),
            new DiskGroup("Midnight", new DiskInfo[]
            {
                new DiskInfo("K1", 17.7f, 1, 4),
                new DiskInfo("K2", 22.5f, 20, 4),
                new DiskInfo("K3", 29.6f, 5, 4),
                new DiskInfo("K4", 36.9f, 18, 4),
                new DiskInfo("K5", 42.1f, 7, 4),
            }),
        };

        // Three spoiler groups; in the spoiler panel, model index 0 means no spoiler, so each
        // spoiler's switcher index is its array position plus one.
        SpoilersDB = new SpoilerGroup[]
        {
            new SpoilerGroup("Spirit", new SpoilerInfo[]
            {
                new SpoilerInfo("K1", 2.15f, 4, 0),
                new SpoilerInfo("K2", 4.35f, 3, 0),
                new SpoilerInfo("K3", 7.3f, 5, 0),
                new SpoilerInfo("K4", 12.1f, 6, 0),
                new SpoilerInfo("GTR-R34", 14.0f, 15, 0)
            }),

            new SpoilerGroup("Pursuit", new SpoilerInfo[]
            {
                new SpoilerInfo("K1", 6.0f, 7, 1),
                new SpoilerInfo("K2", 8.5f, 1, 1),
                new SpoilerInfo("K3", 9f, 14, 1),
                new SpoilerInfo("K4", 13.7f, 10, 1),
                new SpoilerInfo("K5", 16.5f, 8, 1),
                new SpoilerInfo("K6", 22.3f, 2, 1)
            }),

            new SpoilerGroup("Burnout", new SpoilerInfo[]
            {
                new SpoilerInfo("K1", 8.6f, 13, 2),
                new SpoilerInfo("K2", 13f, 9, 2),
                new SpoilerInfo("K3", 18.2f, 12, 2),
                new SpoilerInfo("K4", 23.5f, 0, 2),
                new SpoilerInfo("K5", 27.4f, 11, 2)
            })
        };
    }

    /// <summary>
    /// Shows or hides the lock notice with all its children and fills its localized title and text
    /// only when it is shown.
    /// </summary>
    public void VisibleLockInfo(bool _vis)
    {
        LockInfoTF.gameObject.SetActiveRecursively(_vis);
        if (_vis)
        {
            HelpUI.ChildTxt(LockInfoTF, "Title").text = Localiz.Dict["CarLockTitle"];
            HelpUI.ChildTxt(LockInfoTF, "Text").text = Localiz.Dict["TunLockInfo"];
        }
    }

    /// <summary>
    /// CC is fetched before the switch because every panel method reads the car data from it at
    /// once. A Mode value with no case leaves the screen with no section.
    /// </summary>
    public override void Open()
    {
        Build();
        base.Open();
        CC = UIC.CC;

        switch (Mode)
        {
            case VisTunSectionE.BodyKits:
                OpenBodyKitsPanel();
                break;
            case VisTunSectionE.Disks:
                OpenDiskPanel();
                break;
            case VisTunSectionE.Neon:
                OpenNeonPanel();
                break;
            case VisTunSectionE.Paint:
                OpenPaintPanel();
                break;
            case VisTunSectionE.Spoilers:
                OpenSpoilerPanel();
                break;
            case VisTunSectionE.Suspension:
                OpenSuspPanel();
                break;
        }

        UIC.HideUOfferNotification();
    }

    public void SetMode(VisTunSectionE _mode)
    {
        Mode = _mode;
    }

    #region Panels

    private void UpdateTunPrice(float _price)
    {
        CurrentPrice = _price;
    }

    #region BodyKits

    /// <summary>
    /// Switcher index 0 is the factory body and index k is kit k-1, so the index is BodyKitID + 1.
    /// With 4 kits the names are factory, body 1, body 2 and body 3; BodyKitID 2 shows as index 3.
    /// </summary>
    private void OpenBodyKitsPanel()
    {
        CarVisTunData _vd = CC.GetVisTunData();

        int[] _default_values = new int[] 
        { 
            _vd.BodyKitID + 1 
        };
        // Starts as the same array as the defaults; the handler later replaces it with the array
        // it receives.
        int[] _cur_values = _default_values;

        int kitsCount = CC.GetBodyKitsCount();
        List<string> _names = new List<string>();
        _names.Add(Localiz.Dict["TunFabric"]);
        for (int i = 0; i < kitsCount - 1; i++)
        {
            _names.Add(Localiz.Dict["TunBodyN"] + (i + 1));
        }

        // Declared as null first so the build closure captures the variable; the closure is
        // invoked only after the handler has been assigned.
        System.Func<int[], float> _handler = null;

        System.Action _build_section = new System.Action(() =>
        {
            if (CurrentSection != null)
            {
                CurrentSection.Destroy();
            }
            VTUI_SectionStruct _section = new VTUI_SectionStruct(
                Localiz.Dict["TunBodykits"],
                new VTUI_Element[]
                {
                    new VTUI_Switcher(Localiz.Dict["TunBodyLabel"], _names.ToArray(), _cur_values[0])
                },
                StandartCamerasSet,
                _default_values,
                _handler, false);
            _section.Build(ContainerTF);
            CurrentSection = _section;
        });

        // Prices the kit by the car's base price, Mode and the selected index, writes the kit back
        // as index - 1 and pushes the preview to CC.
        _handler = new System.Func<int[], float>((int[] _values) =>
        {
            float _price = BalanceDB.CalculatePriceForVisualTuning(CC.GetCurrentCarBasePrice(), Mode, _values[0]);

            _vd.BodyKitID = _values[0] - 1;
            CC.UpdateVisTunData(_vd, Mode);
            _cur_values = _values;
            CurrentPrice = _price;
            return _price;
        });

        _build_section.Invoke();
    }

    #endregion

    #region Disks

    /// <summary>
    /// Builds three switchers: disk group, model within that group, and a third one that holds the
    /// tyre index under radius labels.
    /// </summary>
    private void OpenDiskPanel()
    {
        CarVisTunData _vd = CC.GetVisTunData();

        int _currentRadius = _vd.WheelData.WheelRadius;
        int _currentId = _vd.WheelData.DiskID;
        // The tyre index runs opposite to TyreType: TyreType 0 gives index 2 and TyreType 2 gives
        // index 0. The handler inverts it the same way.
        int _currentTyreId = 2 - _vd.WheelData.TyreType;

        List<string> _sets = new List<string>();
        List<string[]> _models = new List<string[]>();
        int[] _default_values = null;
        // Finds the car's current disk by ResId across all groups. If DiskID matches no entry,
        // _default_values stays null and building the section has no index to read.
        for (int j = 0; j < DiskDB.Length; j++)
        {
            DiskGroup _group = DiskDB[j];
            _sets.Add(_group.Name);
            string[] _names_buf = new string[_group.SpList.Length];
            for (int i = 0; i < _group.SpList.Length; i++)
            {
                DiskInfo _diskInfo = _group.SpList[i];
                if (_currentId == _diskInfo.ResId)
                {
                    _default_values = new int[] { _diskInfo.GroupID, i, _currentTyreId };
                }
                _names_buf[i] = _diskInfo.Name;
            }
            _models.Add(_names_buf);
        }
        // Labels start at the current radius and go up by one, so radius 17 gives R17, R18 and
        // R19.
        string[] _radiuses = new string[3];
        for (int i = 0; i < 3; i++)
        {
            _radiuses[i] = "R" + (_currentRadius + i);
        }

        int[] _cur_values = _default_values;

        System.Func<int[], float> _handler = null;
        // False only for the first build and set to true after it, so the section can tell a first
        // build from a rebuild.
        bool _reload = false;

        System.Action _build_disk_section = new System.Action(() =>
        {
            if (CurrentSection != null)
            {
                CurrentSection.Destroy();
            }
            string[] _labels = Localiz.Structs["TunDisksLabels"];
            VTUI_SectionStruct _section = new VTUI_SectionStruct(
                _labels[0],
                new VTUI_Element[]
                {
                    new VTUI_Switcher(_labels[1], _sets.ToArray(), _cur_values[0]),
                    new VTUI_Switcher(_labels[2], _models[_cur_values[0]], _cur_values[1]),
                    new VTUI_Switcher(_labels[3], _radiuses, _cur_values[2])
                },
                DiskCamerasSet,
                _default_values,
                _handler, _reload);
            _reload = true;
            _section.Build(ContainerTF);
            CurrentSection = _section;
        });

        _handler = new System.Func<int[], float>((int[] _values) =>
        {
            // When the group changes, the model index is reset to 0 and the section is rebuilt so
            // the model switcher lists the new group. Because _cur_values and _values are the same
            // array, the reset also reaches the lookup below: going to group 2 from model 4
            // selects DiskDB[2].SpList[0].
            if (_values[0] != _cur_values[0])
            {
                _cur_values = _values;
                _cur_values[1] = 0;
                _build_disk_section();
            }

            // The pricing tier is the group index plus one, so the first group is priced as tier
            // 1.
            float _price = BalanceDB.CalculatePriceForVisualTuning(CC.GetCurrentCarBasePrice(), Mode, _values[0] + 1);
            _cur_values = _values;

            int _diskId = DiskDB[_values[0]].SpList[_values[1]].ResId;
            int _tyreType = 2 - _values[2];

            _vd.WheelData.DiskID = _diskId;
            _vd.WheelData.TyreType = _tyreType;

            CC.UpdateVisTunData(_vd, Mode);
            CurrentPrice = _price;
            return _price;
        });

        _build_disk_section();
    }

    #endregion

    #region Neon

    /// <summary>
    /// The second default value is 0. The handler copies the picker colour only when that value
    /// arrives as 1.
    /// </summary>
    private void OpenNeonPanel()
    {
        CarVisTunData _vd = CC.GetVisTunData();

        int[] _default_values = new int[]
        {
            (int)_vd.NeonType, 0
        };
        int[] _cur_values = _default_values;

        string[] _names = Localiz.Structs["TunNeonTypes"];

        System.Func<int[], float> _handler = null;

        System.Action _build_section = new System.Action(() =>
        {
            if (CurrentSection != null)
            {
                CurrentSection.Destroy();
            }
            string[] _labels = Localiz.Structs["TunNeonLabels"];
            VTUI_SectionStruct _section = new VTUI_SectionStruct(
                _labels[0],
                new VTUI_Element[]
                {
                    new VTUI_Switcher(_labels[1], _names, _cur_values[0]),
                    new VTUI_ColorPicker(0)
                },
                StandartCamerasSet,
                _default_values,
                _handler);
            _section.Build(ContainerTF);
            CurrentSection = _section;
        });

        _handler = new System.Func<int[], float>((int[] _values) =>
        {
            float _price = BalanceDB.CalculatePriceForVisualTuning(CC.GetCurrentCarBasePrice(), Mode, _values[0]);

            // The switcher index is cast straight to NeonTypeE, so the order of the localized neon
            // names must follow the enum's values.
            _vd.NeonType = (NeonTypeE)_values[0];
            if (_values[1] == 1)
            {
                _vd.NeonColor = CurrentSection.GetColorPickerColor();
            }
            
            CC.UpdateVisTunData(_vd, Mode);
            _cur_values = _values;
            CurrentPrice = _price;
            return _price;
        });

        _build_section.Invoke();
    }

    #endregion

    #region Suspension

    /// <summary>
    /// Offers 11 steps from the minimum to the maximum distance, labelled as distance times 100
    /// plus the unit. The saved SuspDistance is a 0 to 1 fraction in 0.1 steps, and the default is
    /// the step nearest to it: 0.33 picks step 3 (difference 0.03) over step 4 (0.07).
    /// </summary>
    private void OpenSuspPanel()
    {
        CarVisTunData _vd = CC.GetVisTunData();

        List<string> _susp_range = new List<string>();
        float _minSD = _vd.SuspLimits.MinDistance;
        float _sdOffset = _vd.SuspLimits.MaxDistance - _minSD;
        int _minCenterModel = -1;
        // The value -1 means no candidate yet. The strict less-than keeps the lower step when two
        // steps tie.
        float _diff = -1;
        float _curSuspPos = _vd.SuspDistance;

        int _increment = 10;
        float _sdIncrement = _sdOffset / _increment;
        for (int i = 0; i < _increment + 1; i++)
        {
            float _curStep = _minSD + _sdIncrement * i;
            float _arrSD = i * 0.1f;
            if (_diff == -1 || Mathf.Abs(_arrSD - _curSuspPos) < _diff)
            {
                _minCenterModel = i;
                _diff = Mathf.Abs(_arrSD - _curSuspPos);
            }
            string _val = Mathf.RoundToInt(_curStep * 100).ToString() + Localiz.Dict["SmUnit"];
            _susp_range.Add(_val);
        }

        int[] _default_values = new int[] { _minCenterModel };
        int[] _cur_values = _default_values;

        System.Func<int[], float> _handler = null;

        System.Action _build_section = new System.Action(() =>
        {
            if (CurrentSection != null)
            {
                CurrentSection.Destroy();
            }
            string[] _labels = Localiz.Structs["TunSuspLabels"];
            VTUI_SectionStruct _section = new VTUI_SectionStruct(
                _labels[0],
                new VTUI_Element[]
                {
                    new VTUI_Switcher(_labels[1], _susp_range.ToArray(), _cur_values[0])
                },
                StandartCamerasSet,
                _default_values,
                _handler);
            _section.Build(ContainerTF);
            CurrentSection = _section;
        });

        _handler = new System.Func<int[], float>((int[] _values) =>
        {
            // Always priced with index 0, whatever step is selected.
            float _price = BalanceDB.CalculatePriceForVisualTuning(CC.GetCurrentCarBasePrice(), Mode, 0);

            // Stores the normalized fraction index * 0.1, not the distance shown in the label.
            _vd.SuspDistance = _values[0] * 0.1f;

            CC.UpdateVisTunData(_vd, Mode);
            _cur_values = _values;
            CurrentPrice = _price;
            return _price;
        });

        _build_section.Invoke();
    }

    #endregion

    #region Spoiler

    /// <summary>
    /// Offers lengths from 70% to 130% in seven 10% steps. A saved length of 0 is treated as 100%,
    /// so the default length index becomes 3.
    /// </summary>
    private void OpenSpoilerPanel()
    {
        CarVisTunData _vd = CC.GetVisTunData();

        int _currentId = _vd.SpoilerID;
        float _currentLength = _vd.SpoilerLength;
        if (_currentLength == 0)
        {
            _currentLength = 1;
        }

        List<string> _length_range = new List<string>();
        float _from = 0.7f;
        int _minCenterModel = -1;
        float _diff = -1;

        int _increment = 6;
        for (int i = 0; i < _increment + 1; i++)
        {
            float _curStep = _from + i * 0.1f;
            if (_diff == -1 || Mathf.Abs(_curStep - _currentLength) < _diff)
            {
                _minCenterModel = i;
                _diff = Mathf.Abs(_curStep - _currentLength);
            }
            string _val = Mathf.RoundToInt(_curStep * 100).ToString() + "%";
            _length_range.Add(_val);
        }

        List<string> _sets = new List<string>();
        List<string[]> _models = new List<string[]>();
        int[] _default_values = null;
        for (int j = 0; j < SpoilersDB.Length; j++)
        {
            SpoilerGroup _group = SpoilersDB[j];
            _sets.Add(_group.Name);
            // Each model list gets an extra first entry for no spoiler, so model index i maps to
            // SpList[i - 1].
            string[] _names_buf = new string[_group.SpList.Length + 1];
            _names_buf[0] = Localiz.Dict["WithoutSpoiler"];
            for (int i = 1; i < _group.SpList.Length + 1; i++)
            {
                SpoilerInfo _spInfo = _group.SpList[i - 1];
                // SpoilerID -1 defaults to group 0 and model 0, which means no spoiler. Any other
                // ID is matched by ResId, and an ID found in no group leaves _default_values null.
                if (_currentId != -1)
                {
                    if (_currentId == _spInfo.ResId)
                    {
                        _default_values = new int[] { _spInfo.GroupID, i, _minCenterModel }; 
                    }
                }
                else
                {
                    if (_default_values == null)
                    {
                        _default_values = new int[] { 0, 0, _minCenterModel };
                    }
                }
                _names_buf[i] = _spInfo.Name;
            }
            _models.Add(_names_buf);
        }

        int[] _cur_values = _default_values;

        System.Func<int[], float> _handler = null;
        bool _reload = false;

        System.Action _build_section = new System.Action(() =>
        {
            if (CurrentSection != null)
            {
                CurrentSection.Destroy();
            }
            string[] _labels = Localiz.Structs["TunSpoilerLabels"];
            VTUI_SectionStruct _section = new VTUI_SectionStruct(
                _labels[0],
                new VTUI_Element[]
                {
                    new VTUI_Switcher(_labels[1], _sets.ToArray(), _cur_values[0]),
                    new VTUI_Switcher(_labels[2], _models[_cur_values[0]], _cur_values[1]),
                    new VTUI_Switcher(_labels[3], _length_range.ToArray(), _cur_values[2])
                },
                SpoilersCamerasSet,
                _default_values,
                _handler, _reload);
            _reload = true;
            _section.Build(ContainerTF);
            CurrentSection = _section;
        });

        _handler = new System.Func<int[], float>((int[] _values) =>
        {
            // A group change resets the model to 1, the group's first real spoiler rather than no
            // spoiler, and rebuilds the section so its model list matches.
            if (_values[0] != _cur_values[0])
            {
                _cur_values = _values;
                _cur_values[1] = 1;
                _build_section();
            }

            // Priced with the group index plus one as the tier; the price is forced to 0 when
            // model 0 (no spoiler) is chosen.
            float _price = BalanceDB.CalculatePriceForVisualTuning(CC.GetCurrentCarBasePrice(), Mode, _values[0] + 1);
            if (_values[1] == 0)
            {
                _price = 0;
            }
            _cur_values = _values;

            int _spoilerId;
            // Reverses the label mapping: index 0 gives 0.7 and index 6 gives 1.3. The height is
            // always reset to 1.
            float _length = 0.7f + _values[2] * 0.1f;
            if (_values[1] > 0)
            {
                _spoilerId = SpoilersDB[_values[0]].SpList[_values[1] - 1].ResId;
            }
            else
            {
                // The value -1 is the same no-spoiler ID the panel reads back as group 0 and model
                // 0.
                _spoilerId = -1;
            }

            _vd.SpoilerID = _spoilerId;
            _vd.SpoilerLength = _length;
            _vd.SpoilerHeight = 1f;

            CC.UpdateVisTunData(_vd, Mode);
            CurrentPrice = _price;
            return _price;
        });

        _build_section();
    }

    #endregion

    #region Paint

    private void OpenPaintPanel()
    {
        CarVisTunData _vd = CC.GetVisTunData();

        // One value, starting at 0. The handler copies the picker colour into BodyColor only when
        // it arrives as 1.
        int[] _default_values = new int[1];
        int[] _cur_values = _default_values;

        System.Func<int[], float> _handler = null;

        System.Action _build_section = new System.Action(() =>
        {
            if (CurrentSection != null)
            {
                CurrentSection.Destroy();
            }
            VTUI_SectionStruct _section = new VTUI_SectionStruct(
                Localiz.Dict["PaintTitle"],
                new VTUI_Element[]
                {
                    new VTUI_ColorPicker(0)
                },
                StandartCamerasSet,
                _default_values,
                _handler);
            _section.Build(ContainerTF);
            CurrentSection = _section;
        });

        _handler = new System.Func<int[], float>((int[] _values) =>
        {
            // Paint is always priced with index 0.
            float _price = BalanceDB.CalculatePriceForVisualTuning(CC.GetCurrentCarBasePrice(), Mode, 0);

            if (_values[0] == 1)
            {
                _vd.BodyColor = CurrentSection.GetColorPickerColor();
            }

            CC.UpdateVisTunData(_vd, Mode);
            _cur_values = _values;
            CurrentPrice = _price;
            return _price;
        });

        _build_section.Invoke();
    }

    #endregion

    #endregion

    /// <summary>
    /// Moves the camera controller to its next vis-tuning camera.
    /// </summary>
    public void ChangeCameraHandler()
    {
        UIC.CameraControl.NextVisTunCamera();
    }

    /// <summary>
    /// Registers the purchase as the action to run after confirmation. The lambda reads
    /// CurrentPrice when it runs, not when it is registered. A positive price shows the buy text
    /// with the formatted amount; a zero or negative price shows the set text.
    /// </summary>
    public void BuyTunHandler()
    {
        GC.EventControl.RegisteredHandler = new AfterConfirmationHandler(() => { GC.BuyVisTun(CurrentPrice); });
        string _mess = string.Empty;
        if (CurrentPrice > 0)
        {
            _mess = string.Format(Localiz.Dict["BuyTunConfConfirm"], Localiz.Money(CurrentPrice));
        }
        else
        {
            _mess = string.Format(Localiz.Dict["SetTunConfConfirm"]);
        }
        UIC.OpenConfirmationWindow(string.Empty, _mess, 0f, true, "CW_WindowDefaultButtons");
    }

    protected override void Localize()
    {
        base.Localize();
    }

    /// <summary>
    /// Hides the lock notice and destroys and clears the section before calling
    /// CC.LoadSavedVisTunData. The handlers only push previews through UpdateVisTunData, and buying
    /// goes through BuyTunHandler's confirmation.
    /// </summary>
    public override void Close()
    {
        LockInfoTF.gameObject.SetActive(false);
        CurrentSection.Destroy();
        CurrentSection = null;
        CC.LoadSavedVisTunData();
        base.Close();
    }
}
