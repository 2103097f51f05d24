/*
 * Receives string-argument calls about activity launches and permission results, and passes them
 * on to the rest of the program. Start marks the object with DontDestroyOnLoad, so it survives
 * scene loads. Permission results are parsed into CallNative.Permission values, stored in static
 * flags and announced through static events. Because those events take no arguments, subscribers
 * have to read the matching flag to tell a grant from a denial.
 */
using UnityEngine;
using DRANEVIK;

public class MessageReceiver : MonoBehaviour {
    void Start() {
        DontDestroyOnLoad(gameObject);
    }
    public static event GotPermission storagePermissionDel = null;
    public static event GotPermission camPermissionDel = null;
    public static event GotPermission telPermissionDel = null;
    public static bool gotWriteStorageP = false;
    public static bool gotCamP = false;
    public static bool gotTelP = false;
    public static bool gotRecordP = false;
    public static event GotPermission recordPermissionDel = null;

    // Update is called once per frame
    void Update() {
    }


    public void NewActivityLaunched(string argument) {
        // A mismatched argument is only logged; the call is still forwarded to the parameters
        // manager.
        if (argument != "penis") {
            Debug.LogError("Logic error");
        }

        ApplicationParametersManager.Instance.NewActivityLaunched();
    }

    public void ActivityLaunched(string argument) {
        // Logs the argument at error level; the pop up appears only while the Customisation scene
        // is loaded.
        Debug.LogError(argument);
        if (Manager.Instance.sceneMan.Scene == SceneType.Customisation)
            UIManager.Instance.CreateOneButtonPopUp("new", "activity", "launched", null, null, null);
    }

    /// <summary>
    /// Accepts only the four listed ids; int.Parse throws on text that is not a number, and any
    /// other number raises a UnityException.
    /// </summary>
    CallNative.Permission getPermission(string argument) {
        int permissionId = int.Parse(argument);
        switch (permissionId) {
            case (int)CallNative.Permission.WriteStorage:
                return CallNative.Permission.WriteStorage;
            case (int)CallNative.Permission.Cam:
                return CallNative.Permission.Cam;
            case (int)CallNative.Permission.RecordAudio:
                return CallNative.Permission.RecordAudio;
            case (int)CallNative.Permission.Tel:
                return CallNative.Permission.Tel;
            default:
                throw new UnityException("invalid permission id");
        }
    }
    /// <summary>
    /// Sets the flag for the granted permission and then raises its event, so handlers already see
    /// the flag as true.
    /// </summary>
    public void PermissionRequestGranted(string argument) {
        var permissionId = getPermission(argument);
        switch (permissionId) {
            case CallNative.Permission.RecordAudio:
                gotRecordP = true;
                if (recordPermissionDel != null) {
                    recordPermissionDel();
                }
                break;
            case CallNative.Permission.Cam:
                gotCamP = true;

                if (camPermissionDel != null) {
                    camPermissionDel();
                }
                break;
            case CallNative.Permission.WriteStorage:
                gotWriteStorageP = true;

                if (storagePermissionDel != null) {
                    storagePermissionDel();
                }
                break;
            case CallNative.Permission.Tel:
                gotTelP = true;

                if (telPermissionDel != null) {
                    telPermissionDel();
                }
                break;
        }
    }
    public void PermissionRequestDenied(string argument) {

        var permissionId = getPermission(argument);

        switch (permissionId) {
            // Record audio only clears its flag here; no event is raised for it, unlike the other
            // three permissions.
            case CallNative.Permission.RecordAudio:
                gotRecordP = false;
                break;
            case CallNative.Permission.Cam:
                gotCamP = false;

                if (camPermissionDel != null) {
                    camPermissionDel();
                }
                break;
            case CallNative.Permission.WriteStorage:
                gotWriteStorageP = false;

                if (storagePermissionDel != null) {
                    storagePermissionDel();
                }
                break;
            case CallNative.Permission.Tel:
                gotTelP = false;

                if (telPermissionDel != null) {
                    telPermissionDel();
                }
                break;
        }
    }

}
