/*
 * Controls the Eyeverwing scene. Start hides the portal, makes the scene active and listens for
 * player death, which shows the portal. SceneTranstionShown unloads the scene, and each fixed
 * update steps physics by one fixed interval.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EyeverwingController : MonoBehaviour
{
    [SerializeField]
    private PortalTransition portalTran;

    [SerializeField]
    private EyeverwingPlayerCollisions playerCollision;

    private string sceneName = "Eyeverwing";

    // Use this for initialization
    void Start()
    {
        portalTran.HidePortal();
        SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneName));
        playerCollision.OnDeath += OnDeath;
    }

    private void FixedUpdate()
    {
        Physics.Simulate(Time.fixedDeltaTime);
    }

    public void OnDeath()
    {
        portalTran.ShowPortal();
    }

    public void SceneTranstionShown()
    {
        SceneManager.UnloadSceneAsync(sceneName);
    }
}
