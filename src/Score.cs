/*
 * Every frame, rewrites the score, round, countdown and remaining-enemy labels from its public int
 * fields, showing the round number in two labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class Score : MonoBehaviour
{
    public int scoreVal;
    public Text scoreText;
    public int roundVal;
    public Text roundText;
    public Text RoundText1;
    public int timerVal = 10;
    public int enemyRemain;
    public Text enemyText;
    public Text timerText;

    // Update is called once per frame
    void Update()
    {
        scoreText.text = "Score: " + scoreVal.ToString();
        roundText.text = "Round:" + roundVal.ToString();
        RoundText1.text = "Round:" + roundVal.ToString();
        timerText.text = timerVal.ToString();
        enemyText.text = "Enemies Remaining:" + enemyRemain.ToString();
    }
}
