using UnityEngine;
using System.Collections.Generic;

using SimpleJSON;

/// <summary>
/// Item counts by name, one PerDeviceDataStore each so counts from different devices can be merged.
/// </summary>
public class UserItemStore {
	private Dictionary<string, PerDeviceDataStore> itemDict = new Dictionary<string, PerDeviceDataStore>();

	public event System.Action<UserItemStore> OnValueChanged;
	
	public int GetTotalCountOfItem(string itemName) {
		return this.Get(itemName).value;
	}
	
	public void GainItem(string item, int amount) {
		this.Get(item).Add(amount);
		FireOnValueChanged();
	}

	public void UseItem(string item, int amount) {
		this.Get(item).Subtract(amount);
		FireOnValueChanged();
	}
	
	//---------------------------------------
	// Save/Load functions
	//---------------------------------------
	private PerDeviceDataStore Get(string itemName) {
		// Creates the entry on first access, so even reading an unknown item adds it, and it is
		// then saved.
		if (!itemDict.ContainsKey(itemName))
			itemDict.Add(itemName, new PerDeviceDataStore());
		return itemDict[itemName];
	}
	
	/// <summary>
	/// The outer object maps item name to a string that is itself JSON; LoadFromString expects this
	/// shape.
	/// </summary>
	public string SaveAsString() {
		//Get a dictionary full of serialized versions of our PDDSs
		var rtn = new Dictionary<string, string>();
		foreach(var kvp in itemDict) {
			rtn[kvp.Key] = kvp.Value.SaveToJsonString();
		}

		return MiniJSON.Json.Serialize(rtn);
	}

	/// <summary>
	/// Invalid JSON or a non-object changes nothing; items not named in the string keep their
	/// entries.
	/// </summary>
	public void LoadFromString(string jsonString) {
		var dat = MiniJSON.Json.Deserialize(jsonString) as Dictionary<string, object>;
		if (dat == null)
				return;

		foreach(var kvp in dat) {
			var itemName = kvp.Key;
			var itemPDDSJson = kvp.Value as string;
			if (itemPDDSJson == null)
				continue;

			this.Get(itemName).LoadFromString(itemPDDSJson);
		}
	}
	
	//---------------------------------------
	// Merge:
	//   For each value in each dict merge the PDDS
	//---------------------------------------
	public static UserItemStore Merge(UserItemStore local, UserItemStore other) {
		// The result starts with no OnValueChanged subscribers; items found on one side only are
		// taken as they are.
		var rtn = new UserItemStore();

		//Local only items
		//Local items in other
		foreach(var kvp in local.itemDict) {
			var itemName = kvp.Key;

			//Item is common in both, merge them
			if (other.itemDict.ContainsKey(itemName))
				rtn.itemDict.Add(itemName, PerDeviceDataStore.Merge(local.Get(itemName), other.Get(itemName)));
			else
				rtn.itemDict.Add(itemName, kvp.Value);
		}
		
		//Check for remote only items as well
		foreach(var kvp in other.itemDict) {
			var itemName = kvp.Key;
			
			//This item is remote only
			if (!rtn.itemDict.ContainsKey(itemName))
				rtn.itemDict.Add(itemName, kvp.Value);
		}

		return rtn;
	}
	
	private void FireOnValueChanged() {
		if (this.OnValueChanged != null)
			this.OnValueChanged(this);
	}
}
