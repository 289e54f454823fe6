/*
 * Handles the end of a round in the BankSmash scene. On Start it subscribes to the Smack's Death
 * event, hides the countdown and the portal, and makes that scene the active one. A death runs a
 * coroutine that flashes white three times, shows the game-over object and then shows the portal.
 * The two transition callbacks either turn the countdown on or unload the scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BSController : MonoBehaviour
{
    private string sceneName = "BankSmash";

    [SerializeField] GameObject countdownTimer;
    [SerializeField] GameObject whiteFlash;
    [SerializeField] GameObject gameOver;
    [SerializeField] PortalTransition portalTran;
    [SerializeField] Smack smack;

    private void Start()
    {
        smack.Death += OnDeath;
        countdownTimer.SetActive(false);
        portalTran.HidePortal();

        Scene s = SceneManager.GetSceneByName(sceneName);
        // New objects are created in the active scene, so anything spawned after this call goes
        // into BankSmash.
        SceneManager.SetActiveScene(s);
    }

    public void OnDeath()
    {
        StartCoroutine(DeathSequence());
    }

    public void SceneTransitionHidden()
    {
        countdownTimer.SetActive(true);
    }

    public void SceneTranstionShown()
    {
        SceneManager.UnloadSceneAsync(sceneName);
    }

    private IEnumerator DeathSequence()
    {
        // The timing works out to 0.2 + 3 × 0.4 = 1.4 s of delay and flashes before game-over
        // appears, then 2 s more before the portal shows.
        yield return new WaitForSeconds(0.2f);

        for(int i = 0; i < 3; i++)
        {
            yield return new WaitForSeconds(0.2f);
            whiteFlash.SetActive(true);
            yield return new WaitForSeconds(0.2f);
            whiteFlash.SetActive(false);
        }

        gameOver.SetActive(true);
        yield return new WaitForSeconds(2f);
        portalTran.ShowPortal();
    }
}
