/*
 * Runs the flappy scene. It starts paused, stops scrolling and shows the portal on death, and
 * resumes with a countdown when the transition is hidden. It unloads itself when the transition is
 * shown.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FlappyController : MonoBehaviour
{
    [SerializeField]
    private ObstacleSpawner obstacleSpawner;
    [SerializeField]
    private Parallax parallax;
    [SerializeField]
    private DemonFlap demonFlap;
    [SerializeField]
    private GameObject countdownTimer;
    [SerializeField]
    private PortalTransition portalTran;

    //参数和开启这个场景的名协调相同
    private string sceneName = "FlappyDemon";

    private void Start()
    {
        obstacleSpawner.Stopped = true;
        parallax.Stopped = true;
        countdownTimer.SetActive(false);
        portalTran.HidePortal();
        // This makes the scene active, which works only if a loaded scene has the name in
        // sceneName.
        SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
    }

    public void OnDeath()
    {
        obstacleSpawner.Stopped = true;
        parallax.Stopped = true;
        portalTran.ShowPortal();

    }

    public void SceneTransitionHidden()
    {
        countdownTimer.SetActive(true);
        obstacleSpawner.Stopped = false;
        parallax.Stopped = false;
    }

    public void SceneTranstionShown()
    {
        SceneManager.UnloadSceneAsync(sceneName);
    }

}
