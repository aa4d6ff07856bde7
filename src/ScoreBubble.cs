/*
 * Pairs a Bubble reference with an integer score.
 */
using UnityEngine;

public struct ScoreBubble
{
    public Bubble bubble;
    public int score;

    public ScoreBubble(Bubble bbl, int _score)
    {
        bubble = bbl;
        score = _score;
    }
}
