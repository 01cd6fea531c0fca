/*
 * Three race difficulty values ordered Easy 0, Medium 1, Hard 2.
 */
using UnityEngine;


public enum RaceDiffE {
    Easy,
    Medium,
    Hard
}
