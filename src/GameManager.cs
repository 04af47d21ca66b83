/*
 * While the player is alive and canSpawn is true, adds one point every giveScoreInterval seconds
 * and eases the shown score toward the real one. AddScore raises score and starts the easing,
 * which stops once the shown value catches up.
 */
using UnityEngine;

[System.Serializable]
public partial class GameManager : MonoBehaviour
{
    public bool playing;
    public TextMesh scoreText;
    public float score;
    public float actualScore;
    float startScore;
    bool addingScore;
    public float giveScoreInterval;
    int currentScore;
    float nextGiveScore;


    public virtual void Start()
    {

    }

    public virtual void Update()
    {

        if (!((PlayerController)(GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(PlayerController)))).isDead)
        {
            if (((PlayerController)(GameObject.FindGameObjectWithTag("Player").GetComponent(typeof(PlayerController)))).canSpawn)
            {
                if (Time.time > nextGiveScore)
                {
                    AddScore(1);
                    nextGiveScore = Time.time + giveScoreInterval;
                }
                if (addingScore)
                {
                    // Closes the gap at twice its size a second: from 0 toward 10 with a 0.016
                    // second frame it adds 0.32; the text shows no decimals.
                    actualScore += Time.deltaTime * (score - actualScore) * 2;
                    scoreText.text = actualScore.ToString("n0");
                    if (actualScore >= score) { addingScore = false; startScore = 0; }
                }
            }
        }
    }

    public virtual void AddScore(float scoreToAdd)
    {
        addingScore = true;
        score += scoreToAdd;
        startScore = score;
    }
}
