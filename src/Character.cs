/*
 * Declares two plain enumerations: the first is numbered from zero upward in declared order, and
 * the second uses default zero-based numbering.
 */
using UnityEngine;

public enum CharactersE {
    
    Ksyuha = 0, Blind, BlindPhone, Wild, WildPhone, Kachelya, KachelyaPhone,
    Liya, LiyaPhone, Slavik, Anya, Lucy, Getea, GeteaPhone, Unknown, UnknownPhone, Reference
    
}

public enum ECameraType
{
    MainMenuCamera, GarageCamera, FreeCamera, EnterVisTunCamera, VisTunCamera
}
