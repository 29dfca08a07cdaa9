/*
 * Stores on/off settings per TYPE in PlayerPrefs and applies them to AudioManager. It applies them
 * at Start by replaying every enum value, and again right after each change. A stored SOUND value
 * of 1 means muted: MuteMode is set and BGM stops at once.
 */
using System;
using UnityEngine;

public class ConfigManager : MonoBehaviour {
    
	const string CONFIG_SAVE_KEY = "CONFIG_SAVE_KEY";

	public enum TYPE{
        SOUND,
    }

    void Start () {
        foreach(ConfigManager.TYPE iType in Enum.GetValues (typeof(ConfigManager.TYPE))) {
            OnConfigValueChange (iType);
        }
    }

    public bool GetConfigFlag (ConfigManager.TYPE type) {
        return (PlayerPrefs.GetInt (GetConfigSaveKey (type), 0) == 1);
    }

    public void ToggleConfigFlag (ConfigManager.TYPE type) {
        // Only a stored 1 counts as on, so toggling from any other int value writes 1.
        int value = GetConfigFlag(type) ? 0 : 1;
        PlayerPrefs.SetInt (GetConfigSaveKey (type), value);
        PlayerPrefs.Save();
        OnConfigValueChange (type);        
    }

    public int GetConfigIntValue (ConfigManager.TYPE type) {
        return PlayerPrefs.GetInt (GetConfigSaveKey (type), 0);
    }

    public void SetConfigIntValue (ConfigManager.TYPE type, int value) {
        PlayerPrefs.SetInt (GetConfigSaveKey (type), value);
        PlayerPrefs.Save();
        OnConfigValueChange (type);
    }

    void OnConfigValueChange (ConfigManager.TYPE type) {
        switch (type) {
        case ConfigManager.TYPE.SOUND:
            if(GetConfigFlag (type)){
                AudioManager.Instance.MuteMode = true;
                AudioManager.Instance.StopBgmImmediately();
            }else{
                AudioManager.Instance.MuteMode = false;
            }
            break;
        default:
            break;
        }
    }

    string GetConfigSaveKey (ConfigManager.TYPE type) {
        // The key is the prefix joined to the enum name with no separator. The flag and int
        // accessors share the same key.
        return CONFIG_SAVE_KEY + type.ToString();
    }

}
