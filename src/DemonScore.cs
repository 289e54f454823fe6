/*
 * Shows the demon game's score. When wired to a DemonCollision, each ScorePoint adds scorePerGate
 * and rewrites the text. Death is subscribed to hits but does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class DemonScore : MonoBehaviour {
    [SerializeField]
    private DemonCollision demonCollision;
    [SerializeField]
    private Text scoreText;

    private int currentScore;

    private int scorePerGate = 1;

	// Use this for initialization
	void Start () {
		if(demonCollision != null)
        {
            demonCollision.ScorePoint += ScorePoint;
            demonCollision.HitDemon += Death;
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
