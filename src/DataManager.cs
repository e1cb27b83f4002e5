using UnityEngine;
using System.Collections;
using System.Globalization;
using System.IO;

/// <summary>
/// Keeps each finished game's score: one line appended to scoreFile on this machine, and the same
/// fields posted to the score server at scoreServerUrl without holding up the game.
/// </summary>
public class DataManager : MonoBehaviour {

    public static DataManager i;

    public string scoreFile = "scores.txt";
    public string scoreServerUrl = "http://127.0.0.1:8377/scores";

    void Awake() {
        i = this;
    }

    // Appends one line of name=value pairs, separated by tabs.
    public void SaveScore(Score score) {
        string[] fields = Fields(score);
        string line = string.Empty;
        for (int n = 0; n < fields.Length; n += 2) {
            line += (n > 0 ? "\t" : string.Empty) + fields[n] + "=" + fields[n + 1];
        }
        File.AppendAllText(scoreFile, line + "\n");
    }

    public void SendScoreToServer(Score score) {
        string[] fields = Fields(score);
        WWWForm form = new WWWForm();
        for (int n = 0; n < fields.Length; n += 2) {
            form.AddField(fields[n], fields[n + 1]);
        }
        StartCoroutine(PostScore(form));
    }

    IEnumerator PostScore(WWWForm form) {
        WWW www = new WWW(scoreServerUrl, form);
        yield return www;
        if (string.IsNullOrEmpty(www.error)) {
            Debug.Log("Score sent: " + www.text);
        } else {
            Debug.Log("Score not sent: " + www.error);
        }
    }

    // The Score's fields as name, value, name, value ...
    string[] Fields(Score s) {
        CultureInfo c = CultureInfo.InvariantCulture;
        return new string[] {
            "date", s.date.ToString("o", c),
            "gameMode", s.gameMode ?? string.Empty,
            "score", s.score.ToString(c),
            "wavesComplete", s.wavesComplete.ToString(c),
            "shotsFired", s.shotsFired.ToString(c),
            "gameTime", s.gameTime.ToString(c),
            "preGameTime", s.preGameTime.ToString(c),
            "startedGames", s.startedGames.ToString(c),
            "completedGames", s.completedGames.ToString(c),
            "coinsSpent", s.coinsSpent.ToString(c),
            "coinsCollected", s.coinsCollected.ToString(c),
            "numCoins", s.numCoins.ToString(c),
            "ip", s.ip ?? string.Empty,
            "city", s.city ?? string.Empty,
            "region", s.region ?? string.Empty
        };
    }
}
