/*
 * Menu mode enum with None as the zero default, then Shop and Garage.
 */
using UnityEngine;


public enum MenuMode {
    None,
    Shop,
    Garage
}
