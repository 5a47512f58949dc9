using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// Ranks the live fleets by score into their rankNo (1 is the best) every frame and shows the top
/// of the ranking, one fleet a text.
/// </summary>
public class Scoreboard : MonoBehaviour
{
    public static Scoreboard instance;

    public TextMeshProUGUI[] rankTexts;
    public List<Fleet> fleets = new List<Fleet>();
    public bool isPlayerAlive;

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        fleets.Sort((a, b) => b.score - a.score);
        for (int i = 0; i < fleets.Count; i++)
            fleets[i].rankNo = i + 1;

        for (int i = 0; i < rankTexts.Length; i++)
            rankTexts[i].text = i < fleets.Count ? (i + 1) + ". " + fleets[i].name + "  " + fleets[i].score : string.Empty;
    }

    public void AddPlayer()
    {
        fleets.Add(GameManager.instance.playerFleet);
    }

    public void RemovePlayer()
    {
        fleets.Remove(GameManager.instance.playerFleet);
        isPlayerAlive = false;
    }
}
