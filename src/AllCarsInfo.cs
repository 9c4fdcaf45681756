/*
 * Asset holding the car table as named sheets of rows; GameManager loads it from resources and
 * reads the first sheet, where modelIndex and type count from one.
 */
using UnityEngine;
using System.Collections.Generic;

public class AllCarsInfo : ScriptableObject {

	public List<Sheet> sheets = new List<Sheet>();

	[System.Serializable]
	public class Sheet {
		public string name = string.Empty;
		public List<Param> list = new List<Param>();

	}
	[System.Serializable]
	public class Param {
		public int carId;
		public string name;
		public int modelIndex;
		public int speed;
		public int scale;
		public int type;
		public int effectType;
		public int earnMoney;
		public int weight;
	}
}
