/*
 * Keeps a running integer score and rewrites the UI label each time points are added.
 */
using UnityEngine;
using UnityEngine.UI;

public class EyeverwingScore : MonoBehaviour
{
    [SerializeField]
    private Text scoreText;
    private int currentScore;
    private int scorePerGate = 1;


    public void ScorePoint(int scoreToAdd)
    {
        currentScore += scoreToAdd;
        scoreText.text = "分数: " + currentScore;
    }

    public int GetScore()
    {
        return currentScore;
    }
}
