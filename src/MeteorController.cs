/*
 * Spawns meteors around the player during a rampage and removes them as their animations end.
 * StartRampage runs SpawnMeteor, which loops while GameData.inRampage is set, waits through pauses
 * and drops clusters of six meteors with 0.2 seconds between clusters. Each copy is kept in mets,
 * with its OnOffAnimEvent at the same index in animEvents, and its finish event removes the oldest
 * meteor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MeteorController : MonoBehaviour
{
    /// <summary>
    /// Template cloned for each meteor; its parent sets the frame the spawn offset is measured in.
    /// </summary>
    [SerializeField] private GameObject meteor;
    [SerializeField] private GameObject player;
    [SerializeField] private PlayerController pc;

    private List<GameObject> mets = new List<GameObject>();
    private List<OnOffAnimEvent> animEvents = new List<OnOffAnimEvent>();
    private int clusterAmount = 6;

    private void Start()
    {

    }

    private void Update()
    {

    }

    public void StartRampage()
    {
        StartCoroutine(SpawnMeteor());
    }

    IEnumerator SpawnMeteor()
    {
        while (GameData.inRampage)
        {
            if (GameData.IsPaused)
            {
                yield return null;
                continue;
            }

            for (int i = 0; i < clusterAmount; i++)
            {
                // Integer Range gives x from -30 to 29 and z from 5 to 29.
                float randx = Random.Range(-30, 30);
                float randz = Random.Range(5, 30);
                Vector3 pos = new Vector3(randx, 0, randz);

                mets.Add(Instantiate(meteor, meteor.transform.parent));
                mets[mets.Count - 1].transform.localPosition = pos;
                // The offset is applied under the template's parent, then the meteor is reparented
                // under the player's grandparent with its world position kept.
                mets[mets.Count - 1].transform.parent = player.transform.parent.parent;
                mets[mets.Count - 1].SetActive(true);
                mets[mets.Count - 1].GetComponentInChildren<BoxCollider>().enabled = true;
                animEvents.Add(mets[mets.Count - 1].GetComponentInChildren<OnOffAnimEvent>());
                // mets.Count - 1 is also the last index of animEvents while both lists grow
                // together.
                animEvents[mets.Count - 1].meteorAnimationFinished += AnimationFinished;

                // One meteor appears per frame, then a 0.2 s gap comes before the next cluster.
                yield return null;
            }

            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// Removes the oldest meteor, whichever one raised the event.
    /// </summary>
    private void AnimationFinished()
    {
        StartCoroutine(RemoveMeteor());
    }

    IEnumerator RemoveMeteor(bool oldestObj = true)
    {
        if (oldestObj)
        {
            // Removal waits until the end of the frame.
            yield return new WaitForEndOfFrame();
            if (mets.Count > 0)
            {
                animEvents[0].meteorAnimationFinished -= AnimationFinished;
                animEvents[0] = null;
                animEvents.RemoveAt(0);
                Destroy(mets[0]);
                mets[0] = null;
                mets.RemoveAt(0);
            }
        }
        else
        {
            if (mets.Count > 0)
            {
                for (int i = 0; i < mets.Count; i++)
                {
                    animEvents[i].meteorAnimationFinished -= AnimationFinished;
                    animEvents[i] = null;
                    animEvents.RemoveAt(i);
                    Destroy(mets[i]);
                    mets[i] = null;
                }
                mets.Clear();
            }

        }
    }

    /// <summary>
    /// Unsubscribes and destroys every meteor, then empties both lists; OnDestroy calls it as well.
    /// </summary>
    public void RemoveAllMeteors()
    {
        if(mets.Count > 0)
        {
            for (int i = 0; i < mets.Count; i++)
            {
                animEvents[i].meteorAnimationFinished -= AnimationFinished;
                animEvents[i] = null;
                Destroy(mets[i]);
                mets[i] = null;
            }
            animEvents.Clear();
            mets.Clear();
        }
        
    }

    private void OnDestroy()
    {
        Debug.Log("MeteorController.OnDestroy()");

        RemoveAllMeteors();
    }

    private void OnDisable()
    {
        
    }
}
