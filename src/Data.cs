/*
 * Plain data holders: each group pairs a name with an array of items, one kind for spoilers and
 * one for disks. Each item carries a resource id, a group id, a name and a price, and its
 * constructor only copies these arguments.
 */
using UnityEngine;

public class SpoilerGroup
{
	public string Name;
	public SpoilerInfo[] SpList;

	public SpoilerGroup(string _name, SpoilerInfo[]  _sp_list){
		Name = _name;
		SpList = _sp_list;
	}
}

public class SpoilerInfo
{
	public int ResId;
	public int GroupID;
	public string Name;
	public float Price;

	public float LengthAdjust;



	public SpoilerInfo(string _name, float _price, int _res_id, int _group_id){
		ResId = _res_id;
		GroupID = _group_id;
		Name = _name;
		Price = _price;
		// Not a constructor argument, so every new spoiler starts at 0.5.
		LengthAdjust = 0.5f;
	}

}

public class DiskGroup
{
	public string Name;
	public DiskInfo[] SpList;
	
	public DiskGroup(string _name, DiskInfo[]  _sp_list){
		Name = _name;
		SpList = _sp_list;
	}
}

public class DiskInfo
{
	public int ResId;
	public int GroupID;
	public string Name;
	public float Price;
	public float Radius;
	
	public DiskInfo(string _name, float _price, int _res_id, int _group_id){
		ResId = _res_id;
		GroupID = _group_id;
		Name = _name;
		Price = _price;
		Radius = 2;
	}
	
}
