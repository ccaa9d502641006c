/*
 * Holds one vehicle part's stats and display data, adds the player's saved upgrade level to each
 * nonzero stat, spawns the part's prefab, and localizes its name, dropping a leading article in
 * Dutch and French.
 */
using UnityEngine;

public class VehiclePart
{

	public enum Type{
		Chassis, Hood, Weapon, Wheel
	}

	public enum Rarity{
		Common, Rare, Epic
	}
		
	public Type type;
	public string uuid;
	public string prefabLocation;
	public string displayName;
	public int rarity;
	public int stars;
	public int setIndex;
	public int health;
	public int speed;
	public int swag;
	public int damage;
	public Sprite icon;

	public VehiclePart(){}
		
	public int Health()
	{
		// A zero base stat stays zero, so upgrades never add a stat the part lacks; health 5 at
		// upgrade level 2 gives 7.
		if(health !=0 ) return health + PlayerSaveData.VehiclePartUpgradeLevel(this);
		return 0;
	}
	
	public int Speed()
	{
		if(speed !=0 ) return speed + PlayerSaveData.VehiclePartUpgradeLevel(this);
		return 0;
	}
	
	public int Swag()
	{
		if(swag !=0 ) return swag+PlayerSaveData.VehiclePartUpgradeLevel(this);
		return 0;
	}
	
	public int Damage()
	{
		if(damage !=0 ) return damage+PlayerSaveData.VehiclePartUpgradeLevel(this);
		return 0;
	}
	
	public GameObject Create(){
		// Each call spawns a new instance from a path inside a Resources folder.
		return GameObject.Instantiate<GameObject>(Resources.Load(prefabLocation) as GameObject);
	}
	
	public string DisplayName(){
		string name = LocManager.StripTrademarks(LocManager.Translate(displayName, LocManager.Category.Game));
		//names that start with The
		if (LocManager.Instance.CurrentLanguage == LocManager.Languages.Dutch) {
			// Only a leading article and its space are cut, not the letters inside a word.
			name = name.IndexOf("The ") == 0 ? name.Substring(4) : name;
			// This test runs on the already shortened name, so "The De Bus" becomes "Bus".
			name = name.IndexOf("De ") == 0 ? name.Substring(3) : name;
		}

		if (LocManager.Instance.CurrentLanguage == LocManager.Languages.French) {
			name = name.IndexOf("Le ") == 0 ? name.Substring(3) : name;
			name = name.IndexOf("La ") == 0 ? name.Substring(3) : name;
		}	
		return name;
	}
	
}
