using System;
using UnityEngine;

/// <summary>
/// JsonUtility cannot take a bare array, so arrays travel wrapped as {"array":[...]}.
/// </summary>
public static class JsonHelper
{
	public static T[] getJsonArray<T>(string _json)
	{
		return JsonUtility.FromJson<Wrapper<T>>(_json).array;
	}

	public static string arrayToJson<T>(T[] _array)
	{
		Wrapper<T> _wrapper = new Wrapper<T>();
		_wrapper.array = _array;
		return JsonUtility.ToJson(_wrapper);
	}

	[Serializable]
	private class Wrapper<T>
	{
		public T[] array;
	}
}
