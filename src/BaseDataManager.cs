/*
 * Keeps one lazily loaded save object, stored as JSON under a single ObscuredPrefs key and written
 * back when the app quits or pauses. The first read of persistentObject configures ObscuredPrefs
 * (device lock, alteration callback, crypto key). It then fills the object from the stored JSON or
 * initializes a new one. Callers change the object in memory, and nothing is stored until
 * savePersistentObject runs.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using UnityEngine;

public class BaseDataManager : CustomUnitySingletonPersistent<BaseDataManager>
{
	public const string PERSISTENT_DATA_TAG = "persistantDataTag";

	private PersistentObjectBaseData _persistentObject;
    
    public string encryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";
    
    public bool lockToDevice = true;
    
    public PersistentObjectBaseData persistentObject
	{
		get
		{

			if (_persistentObject == null) {
                // These settings come before HasKey and GetString because they decide how the
                // stored value is decrypted and checked.
                ObscuredPrefs.lockToDevice = lockToDevice ? ObscuredPrefs.DeviceLockLevel.Strict : ObscuredPrefs.DeviceLockLevel.None;
                ObscuredPrefs.onAlterationDetected = onAlterationDetected;
                ObscuredPrefs.SetNewCryptoKey(encryptionKey);
                _persistentObject = new PersistentObjectData();

                if (ObscuredPrefs.HasKey (PERSISTENT_DATA_TAG)) {
					string serializedObject = ObscuredPrefs.GetString (PERSISTENT_DATA_TAG);
					if (!string.IsNullOrEmpty (serializedObject)) {
						JsonConvert.PopulateObject (serializedObject, _persistentObject);
                        // With lockToDevice on, data whose stored deviceUniqueIdentifier differs
                        // from this device's is dropped and replaced by a freshly initialized
                        // object.
                        if(lockToDevice && _persistentObject.deviceUniqueIdentifier != SystemInfo.deviceUniqueIdentifier) {                        
                             _persistentObject = new PersistentObjectData();                        
                            _persistentObject.initialize();
                        }
					} else {
						_persistentObject.initialize ();
					}
				} else {
					_persistentObject.initialize ();
					
				}
			}

			return _persistentObject;
		}
	}

	protected override void CustomAwake(){	
		// The counter stops at 5000: 4999 becomes 5000, and later sessions leave it there.
		if(persistentObject.sessionNumber < 5000){
			persistentObject.sessionNumber++;
		}
	}

    void onAlterationDetected() {
        Debug.Log("Alteration Detected !!");
        _persistentObject = new PersistentObjectData();
    }

	/// <summary>
	/// Serializes the cached field directly, so it does not trigger the lazy load.
	/// </summary>
	public void savePersistentObject(){
		string serializedObject = JsonConvert.SerializeObject (_persistentObject);
		ObscuredPrefs.SetString (PERSISTENT_DATA_TAG, serializedObject);
	}

	private void saveProgress(){
		savePersistentObject ();
	}

	void OnApplicationQuit (){
		this.saveProgress ();
	}

	void OnApplicationPause (bool paused){
		if (paused) {
			this.saveProgress ();
		}
	}

    public void onPurchase() {

        // The flag makes the Spender event fire only on the first purchase; later purchases change
        // nothing.
        if (!persistentObject.analyticsUserType) {
            persistentObject.analyticsUserType = true;
            AnalyticsManager.Instance.SendEventHit("Spender", new Dictionary<string, object> { { "Spender", 1} });
        }
    }
}
