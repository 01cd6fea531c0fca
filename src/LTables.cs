using UnityEngine;

/// <summary>
/// Localisation tables in the UnityQuickSheet layout: one ScriptableObject per sheet, its rows in
/// dataArray. Localiz loads each from Resources, at LocalizTables/(language name)/(class name).
/// </summary>
public class LTableDict : ScriptableObject
{
	public LTableDictData[]				dataArray;
}

public class LTableStructs : ScriptableObject
{
	public LTableStructsData[]			dataArray;
}

public class LTableGirls : ScriptableObject
{
	public LTableGirlsData[]			dataArray;
}

public class LTableStory : ScriptableObject
{
	public LTableStoryData[]			dataArray;
}

/// <summary>
/// One row: an ID and its text.
/// </summary>
[System.Serializable]
public class LTableDictData
{
	[SerializeField]
	string id;
	public string ID { get {return id; } set { this.id = value;} }

	[SerializeField]
	string text;
	public string Text { get {return text; } set { this.text = value;} }
}

// The other sheets have the same columns; a Structs row holds its items separated by commas.
[System.Serializable]
public class LTableStructsData : LTableDictData {}

[System.Serializable]
public class LTableGirlsData : LTableDictData {}

[System.Serializable]
public class LTableStoryData : LTableDictData {}
