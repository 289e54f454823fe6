/*
 * Picks random heights for a pipe pair on each spawn and sometimes shows a coin between them.
 */
using UnityEngine;

public class FlappyObstacle : MonoBehaviour
{
    [SerializeField]
    private GameObject UpperObstacle;
    [SerializeField]
    private GameObject LowerObstacle;
    [SerializeField]
    private GameObject coin;

    [SerializeField]
    private float minUpperPipeMoveY;
    [SerializeField]
    private float maxUpperPipeMoveY;
    [SerializeField]
    private float minLowerPipeMoveY;
    [SerializeField]
    private float maxLowerPipeMoveY;

    [SerializeField]
    private float coinChance = 30;

    public void Spawn()
    {
        UpperObstacle.transform.localPosition = new Vector3(UpperObstacle.transform.localPosition.x, Random.Range(minUpperPipeMoveY, maxUpperPipeMoveY), UpperObstacle.transform.localPosition.z);
        LowerObstacle.transform.localPosition = new Vector3(LowerObstacle.transform.localPosition.x, Random.Range(minLowerPipeMoveY, maxLowerPipeMoveY), LowerObstacle.transform.localPosition.z);

        // Random.Range(0, 100) returns an integer from 0 to 99. With coinChance 30 the values 0 to
        // 30 pass, which is 31 in 100.
        if (Random.Range(0, 100) <= coinChance)
        {
            coin.SetActive(true);
            // The coin's y is half the difference of the absolute heights. An upper height of 3
            // and a lower height of -5 give (3 − 5) / 2 = -1.
            coin.transform.localPosition = new Vector3(UpperObstacle.transform.localPosition.x, (Mathf.Abs(UpperObstacle.transform.localPosition.y) - Mathf.Abs(LowerObstacle.transform.localPosition.y)) / 2, UpperObstacle.transform.localPosition.z);
        }
        else
        {
            coin.SetActive(false);
        }
    }
}
