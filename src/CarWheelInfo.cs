/*
 * Pairs a disk ID with a tyre type; the constructor takes the tyre first.
 */
using UnityEngine;

public class CarWheelInfo {
    public int DiskID;
    public int TyreType;

    public CarWheelInfo(int _tyre_type, int _disk_id)
    {
        DiskID = _disk_id;
        TyreType = _tyre_type;
    }
}
