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
		// A zero base stat stays zero whatever the upgrade level, so upgrades never give a part a
		// stat it lacks; e.g. speed 5 at level 2 gives 7.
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
		// Fails if no prefab resource exists at prefabLocation.
		return GameObject.Instantiate<GameObject>(Resources.Load(prefabLocation) as GameObject);
	}
	
	public string DisplayName(){
		string name = LocManager.StripTrademarks(LocManager.Translate(displayName, LocManager.Category.Game));
		//names that start with The
		if (LocManager.Instance.CurrentLanguage == LocManager.Languages.Dutch) {
			// String.Replace removes every occurrence, not only a leading article, so any "The" or
			// "De" inside a word is also cut and leading spaces remain.
			name = name.Replace("The", string.Empty);
			name = name.Replace("De", string.Empty);
		}

		if (LocManager.Instance.CurrentLanguage == LocManager.Languages.French) {
			name = name.Replace("Le", string.Empty);
			name = name.Replace("La", string.Empty);
		}	
		return name;
	}
	
}
