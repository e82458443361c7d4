// The host's typed data for `show` of the popups that need it (the screens' callers are outside these scripts).
using System;
using System.Collections.Generic;
using FluxCore;
using FluxCore.DataGenerator;
using UnityEngine;

static class SamplePopupData
{
	/// <summary>show LifeRequestPopup send | RateAppPopup Like|Rate | DataSelectionPopup TYPE LEVEL COINS | LoadDataSelectionPopup LEVEL COINS</summary>
	public static PopupData For(string[] p)
	{
		string name = p[1];
		Action<string> log = s => Debug.Log("[Example] " + name + " " + s);
		Action<bool> choose = device => log("chose the " + (device ? "device" : "remote") + " data");
		switch (name)
		{
			case "LifeRequestPopup": return new LifeRequestPopupData(name, p.Length > 2 && p[2] == "send");
			case "RateAppPopup" when p.Length > 2:
				return new RateAppPopupData { Type = Enum.Parse<RateAppPopupData.ContentType>(p[2]), YesAction = () => log("yes"), NoAction = () => log("no") };
			case "DataSelectionPopup":
				return new DataSelectionPopupData(name, VendorType.facebook, Local(), Remote(p, 3), Enum.Parse<SelectionPopUpTypes>(p[2]), choose, () => log("cancelled"));
			case "LoadDataSelectionPopup": return new LoadDataSelectionPopupData(name, Local(), Remote(p, 2), choose);
		}
		return null;
	}

	/// <summary>show SpinRewardPopup [COINS]: the won package, passed as the prize wheel would before the popup starts.</summary>
	public static void Init(GameObject popup, string[] p)
	{
		var spin = popup == null ? null : popup.GetComponent<SpinRewardPopup>();
		string coins = p.Length > 2 ? p[2] : "100";
		spin?.Init(new com.calnero.managers.exchangeManager.SpinPackage { Sprite = new Sprite { name = "coins" }, Text = coins,
			Rewards = { new com.calnero.managers.exchangeManager.ExchangeData(ExchangeType.Up, (int)ScoreType.Coin, int.Parse(coins)) } });
	}

	static Dictionary<string, SerializableData> Local() => new Dictionary<string, SerializableData>
	{
		{ "Common", DataManager.Instance.GetFluxData<FluxCommonData>("Common") },
		{ "Inventory", DataManager.Instance.GetFluxData<FluxInventoryData>("Inventory") }
	};

	static Dictionary<string, SerializableData> Remote(string[] p, int i)
	{
		var inventory = new FluxInventoryData();
		inventory.Score["1"] = int.Parse(p[i + 1]);
		return new Dictionary<string, SerializableData> { { "Common", new FluxCommonData { Level = int.Parse(p[i]) } }, { "Inventory", inventory } };
	}
}
