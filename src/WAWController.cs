/*
 * Runs the start and game-over flow of the scene named WhackAWorm. Start subscribes to Whack's
 * Death event, hides the countdown and the portal, and makes that scene active. On death, a
 * coroutine flashes white three times (0.2 s off, then 0.2 s on, about 1.2 s in all), shows the
 * game-over panel, waits 2 s and shows the portal. The two transition methods either show the
 * countdown or unload the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class WAWController : MonoBehaviour
{
    [SerializeField]
    private GameObject countdownTimer;

    [SerializeField]
    private GameObject whiteFlash;

    [SerializeField]
    private GameObject gameOver;

    [SerializeField]
    private PortalTransition portalTran;

    [SerializeField]
    private Whack whack;

    private string sceneName = "WhackAWorm";

    void Start()
    {
        whack.Death += OnDeath;

        countdownTimer.SetActive(false);

        portalTran.HidePortal();

        SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
    }

    public void OnDeath()
    {
        StartCoroutine(DeathSequence());
    }

    System.Collections.IEnumerator DeathSequence()
    {
        for (int i = 0; i < 3; i++)
        {
            yield return new WaitForSeconds(.2f);
            whiteFlash.SetActive(true);
            yield return new WaitForSeconds(.2f);
            whiteFlash.SetActive(false);
        }

        gameOver.SetActive(true);

        yield return new WaitForSeconds(2f);

        portalTran.ShowPortal();
    }

    public void SceneTransitionHidden()
    {
        countdownTimer.SetActive(true);
    }

    public void SceneTranstionShown()
    {
        SceneManager.UnloadSceneAsync(sceneName); 
    }
}
