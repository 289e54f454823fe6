/*
 * Runs the trip through a portal and back. PortalHit records the portal, tints the overlay with
 * its color, starts the show transition and pauses the game. PortalEntryComplete then loads the
 * portal's scene additively and hides the listed objects. When GameScene becomes the active scene
 * again, PortalExit shows those objects, starts the countdown and plays the hide transition, and
 * PortalExitComplete unpauses. SpawnPortals scatters the portals with spacing between them, and
 * HidePortals closes all of them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PortalManager : MonoBehaviour
{
    private Portal currentPortal;
    
    [SerializeField]
    private PortalTransition portalTransition;

    [SerializeField]
    private GameObject[] objectsToHideOnPortal;

    [SerializeField]
    private GameObject[] portalsToSpawn;

    [SerializeField]
    private Image portalImage;

    [SerializeField]
    private GameController gc;

    /// <summary>
    /// SceneChanged treats a new active scene with this name as the return from a portal.
    /// </summary>
    private string gameSceneName = "GameScene";

    [SerializeField]
    private float portalSpawnChance = 100;

    /// <summary>
    /// Positions taken in the current spawn pass, used to keep new portals apart. The list is
    /// cleared at the start of each pass.
    /// </summary>
    private List<Vector3> portalPositions = new List<Vector3>();

    
    // Use this for initialization
    void Start ()
    {
        // From here on, SceneChanged runs on every change of active scene.
        SceneManager.activeSceneChanged += SceneChanged;
    }

    private void SceneChanged(Scene oldScene, Scene newScene)
    {
        if(newScene.name == gameSceneName)
        {
            Debug.Log("BACK ONT GAME BAYBEEE!");
            PortalExit();
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public void PortalHit(Portal portal)
    {
        portalImage.color = portal.PortalColor;
        // Kept so that PortalEntryComplete knows which scene to load.
        currentPortal = portal;
        portalTransition.ShowPortal();
        PauseGame(true);
    }

    private void PortalExit()
    {
        //Show all objects we hid when going through portal
        foreach(GameObject go in objectsToHideOnPortal)
        {
            go.SetActive(true);
        }

        gc.StarterPackShowCountdown();
        portalTransition.HidePortal();
    }

    public void PortalEntryComplete()
    {
        if (currentPortal != null)
        {
            // Additive loading keeps the current scene loaded, so PortalExit can show the objects
            // hidden below again.
            SceneManager.LoadScene(currentPortal.TargetScene, LoadSceneMode.Additive);
            //Hide all objects to save some memory!
            foreach (GameObject go in objectsToHideOnPortal)
            {
                go.SetActive(false);
            }
        }
    }

    public void PortalExitComplete()
    {
        PauseGame(false);
    }

    /// <summary>
    /// With playerHealth at zero or below nothing changes, so a dead player is neither paused nor
    /// resumed.
    /// </summary>
    private void PauseGame(bool paused)
    {
        //Dont pause our game if we are already dead or hit one.
        if (GameData.playerHealth > 0)
        {
            GameData.IsPaused = paused;

            if (paused)
            {
                MenuManager.Instance.StopAnimations();
            }
            else
            {
                MenuManager.Instance.ResumeAniations();
            }
        } 
    }

    public void SpawnPortals()
    {
        portalPositions.Clear();
        // SlowSpawn has no yield before its end, so all positioning runs inside this call.
        StartCoroutine(SlowSpawn());
    }

    private IEnumerator SlowSpawn()
    {
        foreach (GameObject go in portalsToSpawn)
        {
            //Chance to spawn portal
            if(Random.Range(0,100) <= portalSpawnChance)
            {
                // Picks whole-number x and z values from -800 to 799 and keeps the current height.
                RandomlyPosition(go, 800);

                //If we have other portals
                if (portalPositions.Count > 0)
                {
                    //Keep on generating portals until not within 100 meters of another one.
                    while (PortalIsNearOtherPortals(go, portalPositions, 100))
                    {
                        RandomlyPosition(go, 800);
                    }
                }

                portalPositions.Add(go.transform.position);

                //Reset and show portal
                go.GetComponentInChildren<Portal>().ResetPortal();
            }//Didnt spawn : Hide portal
            else
            {
                go.GetComponentInChildren<Portal>().HidePortal();
            }
        }

        yield break;
    }

    /// <summary>
    /// Hides all the portals
    /// </summary>

    public void HidePortals()
    {
        // Closes every portal in the list, whether or not it was spawned.
        foreach (GameObject go in portalsToSpawn)
        {
            go.GetComponentInChildren<Portal>().HidePortal();
        }
    }

    private void RandomlyPosition(GameObject objectToPosition, int range)
    {
        objectToPosition.transform.position = new Vector3(Random.Range(-range, range), objectToPosition.transform.position.y, Random.Range(-range, range));
    }

    /// <summary>
    /// Tests an axis-aligned square, not a circle. With a portal at (0, 0) and minDistance 100, a
    /// point at (99, -99) counts as near, while (100, 0) does not because the bounds are strict.
    /// </summary>
    private bool PortalIsNearOtherPortals(GameObject obj, List<Vector3> list, int minDistance)
    {
        for (int i = 0; i < list.Count; i++)
        {
            //If below range
            if (obj.transform.position.x < list[i].x + minDistance)
            {
                //If above range
                if (obj.transform.position.x > list[i].x - minDistance)
                {
                    //If below range
                    if (obj.transform.position.z < list[i].z + minDistance)
                    {
                        //If above range
                        if (obj.transform.position.z > list[i].z - minDistance)
                        {
                            return true; //Within range
                        }
                    }
                }
            }
        }


        return false; //Not within range
    }
}
