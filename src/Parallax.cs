/*
 * Scrolls a set of tiles endlessly toward negative Z, or toward negative X when zScroll is off, on
 * every frame unless Stopped is set. A tile that reaches -tileLength is moved to one tileLength
 * past endTile, the tile furthest ahead, and then becomes the new endTile, so the tiles loop like
 * a conveyor. Movement is scrollSpeed times 60 times deltaTime, so scrollSpeed is the distance
 * covered per frame at 60 fps.
 */
using UnityEngine;

public class Parallax : MonoBehaviour
{
    [SerializeField]
    private bool zScroll = true;

    [SerializeField]
    private GameObject[] tilesInParallax;

    [SerializeField]
    public float tileLength;

    [SerializeField]
    public float scrollSpeed;

    private Vector3 originalTilePos;

    [SerializeField]
    private GameObject endTile;

    private bool stopped = false;
    public bool Stopped { get { return stopped; } set { stopped = value; } }

    private void Update()
    {
        if (Stopped == false)
        {
            if (zScroll == true)
            {
                for (int i = 0; i < tilesInParallax.Length; i++)
                {
                    tilesInParallax[i].transform.Translate(Vector3.back * scrollSpeed * Time.deltaTime * 60f);
                }

                for (int i = 0; i < tilesInParallax.Length; i++)
                {
                    // This runs after all tiles have moved. With a length of 10, a tile at -10.2
                    // goes to endTile plus 10, which keeps the chain spaced one length apart.
                    if (tilesInParallax[i].transform.localPosition.z <= -tileLength)
                    {
                        tilesInParallax[i].transform.localPosition = endTile.transform.localPosition + Vector3.forward * tileLength;
                        endTile = tilesInParallax[i];
                    }
                }

            }
            else
            {
                for (int i = 0; i < tilesInParallax.Length; i++)
                {
                    tilesInParallax[i].transform.Translate(Vector3.left * scrollSpeed * Time.deltaTime * 60f);
                }

                for (int i = 0; i < tilesInParallax.Length; i++)
                {
                    if (tilesInParallax[i].transform.localPosition.x <= -tileLength)
                    {
                        tilesInParallax[i].transform.localPosition = endTile.transform.localPosition + Vector3.right * tileLength;
                        endTile = tilesInParallax[i];
                    }
                }
            }
        }
    }
}
