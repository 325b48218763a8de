/*
 * Rewrites its Text each frame as the label, player number and score, for example "Player 1: 5".
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreText : MonoBehaviour
{
    const string PlayerString = "Player ";

    Text _Text;
    public Player PlayerToDisplay;

    void Awake()
    {
        _Text = GetComponent<Text>();
    }

    void Update()
    {
        _Text.text = PlayerString + PlayerToDisplay.PlayerNum + ": " + PlayerToDisplay.Score;
    }

}
