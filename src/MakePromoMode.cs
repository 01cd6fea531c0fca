/*
 * Two global static flags, both false until some code sets them.
 */
using UnityEngine;

public static class MakePromoMode
{
	public static bool Active;
	public static bool Video;
}
