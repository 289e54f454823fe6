/*
 * Keeps a score that rises by scorePerGate, which is one, on each Whacked event from the assigned
 * Whack, and writes it to a text label after a fixed prefix. If no Whack is assigned, it does not
 * subscribe to anything.
 */
using UnityEngine;
using UnityEngine.UI;

public class WAWScore : MonoBehaviour
{
    [SerializeField]
    private Whack whack;

    [SerializeField]
    private Text scoreText;

    private int currentScore = 0;
    private int scorePerGate = 1;
    void Start()
    {
        if (whack != null)
        {
            whack.Whacked += ScorePoint;
            whack.Death += Death;
        }
    }

    public void ScorePoint()
    {
        currentScore += scorePerGate;
        scoreText.text = "分数: " + currentScore;
    }

    public void Death()
    {
    }
}
