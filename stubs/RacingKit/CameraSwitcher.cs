// Stand-in for the racing kit's CameraSwitcher (an outside Asset Store package): on the car prefabs;
// the scripts only remove it in the garage.
using UnityEngine;

public class CameraSwitcher : MonoBehaviour { }
