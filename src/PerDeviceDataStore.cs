using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A count that copies kept on several devices can be merged into: each device keeps its own
/// totals of what it added and what it took away, and the value is the sum over devices of added
/// minus taken away. Saved as {"device id": [added, taken away], ...}.
/// </summary>
public class PerDeviceDataStore
{
	private class DeviceTotals
	{
		public int added;
		public int subtracted;
	}

	private Dictionary<string, DeviceTotals> devices = new Dictionary<string, DeviceTotals>();

	public event System.Action<PerDeviceDataStore> OnValueChanged;

	public int value
	{
		get {
			int total = 0;
			foreach (DeviceTotals totals in devices.Values)
				total += totals.added - totals.subtracted;
			return total;
		}
	}

	public void Add(int amount)
	{
		ThisDevice().added += amount;
		FireOnValueChanged();
	}

	public void Subtract(int amount)
	{
		ThisDevice().subtracted += amount;
		FireOnValueChanged();
	}

	private DeviceTotals ThisDevice()
	{
		string id = SystemInfo.deviceUniqueIdentifier;
		if (!devices.ContainsKey(id))
			devices.Add(id, new DeviceTotals());
		return devices[id];
	}

	public string SaveToJsonString()
	{
		var rtn = new Dictionary<string, object>();
		foreach (var kvp in devices)
			rtn[kvp.Key] = new List<object> { kvp.Value.added, kvp.Value.subtracted };
		return MiniJSON.Json.Serialize(rtn);
	}

	/// <summary>
	/// Replaces the totals with those saved in the string. Invalid JSON or a non-object changes
	/// nothing; a device whose entry is not a pair of whole numbers is left out.
	/// </summary>
	public void LoadFromString(string jsonString)
	{
		var dat = MiniJSON.Json.Deserialize(jsonString) as Dictionary<string, object>;
		if (dat == null)
			return;

		devices.Clear();
		foreach (var kvp in dat) {
			var pair = kvp.Value as List<object>;
			if (pair == null || pair.Count != 2 || !(pair[0] is long) || !(pair[1] is long))
				continue;
			devices[kvp.Key] = new DeviceTotals { added = (int)(long)pair[0], subtracted = (int)(long)pair[1] };
		}
	}

	/// <summary>
	/// Two copies of the same count: for each device the larger of each total is kept, since a
	/// device's totals only grow, so what both copies hold is counted once.
	/// </summary>
	public static PerDeviceDataStore Merge(PerDeviceDataStore local, PerDeviceDataStore other)
	{
		var rtn = new PerDeviceDataStore();
		foreach (var store in new[] { local, other }) {
			foreach (var kvp in store.devices) {
				DeviceTotals merged;
				if (!rtn.devices.TryGetValue(kvp.Key, out merged)) {
					merged = new DeviceTotals();
					rtn.devices.Add(kvp.Key, merged);
				}
				merged.added = Mathf.Max(merged.added, kvp.Value.added);
				merged.subtracted = Mathf.Max(merged.subtracted, kvp.Value.subtracted);
			}
		}
		return rtn;
	}

	private void FireOnValueChanged()
	{
		if (this.OnValueChanged != null)
			this.OnValueChanged(this);
	}
}
