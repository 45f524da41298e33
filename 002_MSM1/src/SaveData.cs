/*
 * Keeps a small JSON save file in the "playerState" virtual file system at player/saveData.sav.
 * Init must run first to register that file system and its disk driver. Load then fills Data, and
 * Save writes Data back.
 */
using System;
using UnityCommon;
using UnityCommon.Util;

[Serializable]
public class SaveData {
    public bool gdprAgree = false;
    public string lastContext = "msm1";
}

public static class SaveDataManager {
    public static SaveData Data;
    

    private const string PLAYER_PACK_NAME = "playerState";
    private const string PLAYER_FOLDER_NAME = "player";
    private const string SAVE_FILE_NAME = "saveData.sav";

    public static void Init() {
        UnityCommon.FileSystem playerFs = VFS.GetFileSystem(PLAYER_PACK_NAME, true);
        if (playerFs == null) {
            playerFs = new FileSystem();
            VFS.AddFileSystem(PLAYER_PACK_NAME, playerFs);
        }

        // Add real directories to the player pack (app-level cache, permanent files)
        RawFileSystemDriver appRw = new RawFileSystemDriver(Utils.GetSavePath(string.Format("{0}/", PLAYER_PACK_NAME), true, false));
        // The contains check keeps repeated Init calls from adding the same driver twice.
        if (!playerFs.contains(appRw)) {
            playerFs.addDriver(appRw);
        }
    }

    public static void Load() {
        var saveFile = VFS.LoadStringFromFile(PLAYER_PACK_NAME, PLAYER_FOLDER_NAME, SAVE_FILE_NAME);

        // A missing or empty file yields defaults (no GDPR consent, context "msm1"), which are
        // written out at once.
        if (!string.IsNullOrEmpty(saveFile)) {
            Data = UnityEngine.JsonUtility.FromJson<SaveData>(saveFile);
        }
        else {
            Data = new SaveData();
            Save();
        }

    }

    public static void Save() {
        VFS.SaveStringToFile(PLAYER_PACK_NAME, PLAYER_FOLDER_NAME, SAVE_FILE_NAME, UnityEngine.JsonUtility.ToJson(Data));
    }
}
