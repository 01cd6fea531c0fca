/*
 * Declares a parameterless, void-returning delegate type that other code can hold as a callback.
 */
using UnityEngine;

public delegate void AfterConfirmationHandler();
