/*
 * Holds the loading screen until PlayerWallet_Social reports ready, then loads the next level
 * asynchronously and destroys the objects in killOnLoad. The wait has no final limit: after a
 * timeout the player must confirm a popup, and waiting then resumes with a shorter timeout. It
 * also relays a successful social login as OnGameStarted and starts a new player session.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VoxelPreloader : MonoBehaviour
{
    private const float UNIBILL_TIMEOUT = 60;
    private const float UNIBILL_TIMEOUT_RETRY = 30;

    public int levelToLoad;
    public GameObject[] killOnLoad;
    public GameObject spinner;

    public enum LoginCompletedState {AlreadyLoggedIn, LoggedIn, Skipped}
    public static event System.Action<LoginCompletedState> OnGameStarted;

    void Awake () {
        VoxelSocial.OnUserLoggedInSuccessfully += HandleOnUserLoggedInSuccessfully;
	}

    void OnDestroy() {
        VoxelSocial.OnUserLoggedInSuccessfully -= HandleOnUserLoggedInSuccessfully;
    }

    private void Start() {
        ShowSpinner();
        StartCoroutine(LoadLevelCoroutine());
    }

    private void ShowSpinner() {
        if (spinner != null) {
            spinner.SetActive(true);
        }
    }

    private void HandleOnUserLoggedInSuccessfully(PlayerProfile player) {
        if (OnGameStarted != null) {
            // This handler reports only LoggedIn or Skipped, and listeners hear it before the
            // session starts.
            OnGameStarted(player.isLoggedInUser ? LoginCompletedState.LoggedIn : LoginCompletedState.Skipped);
        }
        
        player.StartNewSession();
    }

    private bool IsReady() {
        return PlayerWallet_Social.unibillerIsReady;
    }
    
    private IEnumerator LoadLevelCoroutine() {
        // Real time since startup ignores timeScale, so the popup appears after 60 seconds and
        // then after each further 30.
        float loadingTimeout = Time.realtimeSinceStartup + UNIBILL_TIMEOUT;
        while (!IsReady()) {
            yield return null;
            
            if (Time.realtimeSinceStartup > loadingTimeout) {
                GenericUIPanel popup = RequireLatestVersionToPlay.instance.CreateRequireInternetPopup();

                bool pressedOk = false;
                popup.SetButtonAction(() => pressedOk = true);

                while (!pressedOk) {
                    yield return null;
                }

                Destroy(popup.gameObject);
                loadingTimeout = Time.realtimeSinceStartup + UNIBILL_TIMEOUT_RETRY;
            }
        }

        yield return Application.LoadLevelAsync(levelToLoad);
        // Runs only after the asynchronous load has completed.
        foreach (GameObject go in killOnLoad) {
            Destroy(go);
        }
    }
}
