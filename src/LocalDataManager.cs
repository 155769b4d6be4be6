using System;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Loads the local settings once; getLocalData calls back when they are there.
/// </summary>
public class LocalDataManager : CustomUnitySingletonPersistent<LocalDataManager>
{
    public LocalData localData;

    protected override void CustomAwake()
    {
        localData = JsonConvert.DeserializeObject<LocalData>(Resources.Load<TextAsset>("localData").text);
    }

    public void getLocalData(Action onLoaded)
    {
        onLoaded();
    }
}
