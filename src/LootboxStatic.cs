using UnityEngine;
using System.Collections.Generic;
using System;

public class LBPrizeInfo
{
	
	public ELBPrizeType		Type;
	public float			Money;
	public string			CarName;
	
	public LBPrizeInfo(float _money)
	{
		Type = ELBPrizeType.Money;
		Money = _money;
	}
	public LBPrizeInfo(string _car_name)
	{
		Type = ELBPrizeType.Car;
		CarName = _car_name;
	}
}

public class LootboxStatic
{
	
	/// <summary>
	/// Money values are in thousands, so 50 is shown as 50000. The 50 entry is in every list, so
	/// the result is never empty. ForFirstTicket gives 50 plus starter cars. ForAdTicket gives 50,
	/// 100 and cars before Torino. ForBuyedTicket gives all four sums and cars from Banshee on. All
	/// gives every sum and every car, and AllWithoutDuplicate gives 50, 100 and every car. Owned
	/// cars are always left out.
	/// </summary>
	public static LBPrizeInfo[]	GeneratePrizesList(ELBPrizeListType _list_type)
	{
		var 						cdb = (CarDatabase)GameObject.FindObjectOfType(typeof(CarDatabase));
		var 		prizes = new List<LBPrizeInfo>();
		// гарантированные деньги
		prizes.Add(new LBPrizeInfo(50));
		// первый лутбокс - только донаты
		if(_list_type != ELBPrizeListType.ForFirstTicket)
		{
			prizes.Add(new LBPrizeInfo(100));
		}
		// деньги для доната или всех
		if(_list_type == ELBPrizeListType.ForBuyedTicket || _list_type == ELBPrizeListType.All)
		{
			prizes.Add(new LBPrizeInfo(500));
			prizes.Add(new LBPrizeInfo(1000));
		}
		// машины для первых открытий
		if(_list_type == ELBPrizeListType.ForFirstTicket)
		{
			// кроме уже открытых в текущий момент
			string[] 		allowed_cars = new string[]{ "Bandit", "Rabbit MK2", "Semerka", "Stalin" };
			foreach(string c in allowed_cars)
			{
				if(cdb.BuyedCars.FindIndex((CarGameInfo _c) => _c.DB_Info.Name == c) == -1)
					prizes.Add(new LBPrizeInfo(c));
			}
		}
		// любая удачная машина из коллекции, которую нет в коллекции игрока
		// в этом случае также отрезаем только лучшие или только худшие машины
		else
		{
			// формируем копию коллекции машин
			List<string> 	prize_cars = new List<string>();
			for(int i = 0; i < cdb.CarsCollection.Count; i++)
			{
				string 		car_name = cdb.CarsCollection[i];
				prize_cars.Add(car_name);
			}
			if(_list_type != ELBPrizeListType.All)
			{
				string	best_car = string.Empty;
				string 	worst_car = string.Empty;
				if(_list_type == ELBPrizeListType.ForBuyedTicket)
					best_car = "Banshee";
				else if(_list_type == ELBPrizeListType.ForAdTicket)
					worst_car = "Torino";
				// отхлестываем лишние
				if(best_car != string.Empty)
				{
					int		index = prize_cars.IndexOf(best_car);
					// Keeps Banshee and every car after it in collection order.
					prize_cars.RemoveRange(0, index);
				}
				else if(worst_car != string.Empty)
				{
					int		index = prize_cars.IndexOf(worst_car);
					// Drops Torino and every car listed after it.
					while(prize_cars.Count > index)
						prize_cars.RemoveAt(prize_cars.Count - 1);
				}
			}
			// убираем купленные машинки
			for(int i = 0; i < cdb.BuyedCars.Count; i++)
			{
				// Removes only the first match, one entry per owned car.
				int			idx = prize_cars.IndexOf(cdb.BuyedCars[i].DB_Info.Name);
				if(idx != -1)
					prize_cars.RemoveAt(idx);
			}
			// добавляем машины, которые не куплены
			for(int i = 0; i < prize_cars.Count; i++)
			{
				prizes.Add(new LBPrizeInfo(prize_cars[i]));
			}
		}

		// debug output
		string 						debug_str = "!!!! prize list for " + _list_type.ToString();
		for(int i = 0; i < prizes.Count; i++)
			debug_str += prizes[i].Type + " " + prizes[i].Money + " " + prizes[i].CarName + "\n";
		Debug.Log(debug_str);

		// выходим
		return prizes.ToArray();
	}
}
