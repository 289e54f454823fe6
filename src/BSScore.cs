using UnityEngine;
using UnityEngine.UI;

public class BSScore : MonoBehaviour
{
    [SerializeField] Smack smack;
    [SerializeField] Text scoreText;

    private int currentScore;
    /// <summary>
    /// Each Smacked event adds this fixed amount whatever damage value it carries.
    /// </summary>
    private int scorePerGate = 1;

    private void Start()
    {
        // Without a Smack reference the score never changes and stays on its starting text.
        if (smack != null)
        {
            smack.Smacked += ScorePoint;
            smack.Death += Death;
        }
    }

    public void ScorePoint(int s)
    {
        currentScore += scorePerGate;
        scoreText.text = "分数: " + currentScore;
    }

    public void Death()
    {
    }
}
