/*
 * Drives a scrolling news ticker. Each headline stays on the shared HUD text for its own duration,
 * and then the pending headline type is turned into text and shown. ChangeHeadline shows the
 * pending headline and also picks the type and random duration of the next one. It draws from the
 * start, in-game or end lists, depending on kills and whether the player still exists.
 * SendHeadline lets other code put in custom text either at once or after the current headline
 * ends. Start takes the text object from the HUD and calls Reset.
 */
using UnityEngine;


using TMPro;

public class NewsTextScroll : MonoBehaviour
{
    /// <summary>
    /// Kinds of headline. ChangeHeadline turns each kind into text, and the three type arrays below
    /// list which kinds may come next in each phase of play.
    /// </summary>
    public enum HeadlineType
    {
        Null,
        Score,
        Ammo,
        Twitter,
        OtherNews,
        Custom,
        StartHeadlines,
        EndHeadlines
    }

    /// <summary>
    /// Text for the Custom kind, set by SendHeadline and shown when Custom comes up.
    /// </summary>
    private string customHeadline;
    private float customTime;

    public float minHeadlineTime;
    public float maxHeadlineTime;

    public HeadlineType [] startHeadlineTypes;
    public HeadlineType [] gameHeadlineTypes;
    public HeadlineType [] endHeadlineTypes;

    public string [] startingHeadlines;
    public string [] endingHeadlines;
    
    public float startingTimer;

    public string [] otherNewsHeadlines;

    private float timer;


    /// <summary>
    /// The pending headline: it is shown at the next change, and nextHeadlineTime becomes its
    /// display time.
    /// </summary>
    private HeadlineType nextHeadline;
    private float nextHeadlineTime;

    private HeadlineType currentHeadline;
    private float currentHeadlineTime;

    private TextMeshPro m_textMeshPro;

    /// <summary>
    /// True while a queued custom headline waits; further SendHeadline calls are dropped until it
    /// is shown.
    /// </summary>
    bool nextInQueue = false;

    void Start ()
	{
        m_textMeshPro = HUDManager.i.textScrollTMPro;

        Reset();
    }

    void Update ()
	{
        timer += Time.deltaTime;

        // currentHeadlineTime is the duration picked for the headline on screen, and
        // ChangeHeadline sets timer back to 0.
        if (timer >= currentHeadlineTime)
        {
            ChangeHeadline();
        }
        

	}

    public void SendHeadline(string newHeadline, float headlineTime)
    {
        SendHeadline(newHeadline, headlineTime, false);
    }

    /// <summary>
    /// Example: SendHeadline("x", 4) without queue shows "x" at once for 4 s. With queue set to
    /// true, "x" waits until the current headline's time runs out and then stays for 4 s.
    /// </summary>
    public void SendHeadline(string newHeadline, float headlineTime, bool queue)
    {
        //Already switching so ignore new headline
        if (nextInQueue)
        {
            return;
        }

        customHeadline = newHeadline;
        customTime = headlineTime;
        
        nextHeadline = HeadlineType.Custom;
        nextHeadlineTime = headlineTime;
        
        if (!queue)
        {
            ChangeHeadline();
            nextInQueue = false;
        }
        else
        {
            nextInQueue = true;
        }
    }

    void ChangeHeadline()
    {
        // Cleared first, so showing a queued custom headline lets SendHeadline accept new text
        // again.
        nextInQueue = false;

        timer = 0;
        int kills;
        // Starts from the text already on screen, so a kind not handled below leaves the ticker
        // unchanged.
        string headline = m_textMeshPro.text;
        switch (nextHeadline)
        {
            case HeadlineType.Null:
                headline = string.Empty;
                break;

            case HeadlineType.StartHeadlines:
                headline = startingHeadlines[Random.Range(0, startingHeadlines.Length)];
                break;

            case HeadlineType.EndHeadlines:
                headline = endingHeadlines[Random.Range(0, endingHeadlines.Length)];
                break;
                
            case HeadlineType.Score:
                // Example: during a game with 5 kills this gives "5 derezzed in mass shooting!".
                // With no GameMaster, kills stays 0 and gameInProgress stays false, which gives
                // the final tally wording with 0.
                kills = 0;
                bool gameInProgress = false;

                if (GameMaster.i)
                {
                    kills = GameMaster.i.numberOfKills;
                    gameInProgress = GameMaster.i.gameInProgress;
                }

                if (gameInProgress)
                {
                    if (kills == 0)
                    {
                        headline = "No casualties, but shooter still at large!";
                    }
                    else if (kills == 1)
                    {
                        headline = "One derezzed by crazed shooter!";
                    }
                    else if (kills == 2)
                    {
                        headline = "Two derezzed in shooting. Shooter still on the loose!";
                    }
                    else
                    {
                        headline = kills + " derezzed in mass shooting!";
                    }
                }
                else
                {
                    headline = "Shooter derezzed " + kills + " in gruesome tally!";
                }

                break;

            case HeadlineType.Ammo:
                // -1 stands for no player. It is below 3, so it gives the running-out wording,
                // while 4 ammo falls in the under-6 branch.
                int ammo = -1;
                if (GameMaster.i && GameMaster.i.player)
                {
                    ammo = GameMaster.i.player.ammo;
                }

                if (ammo == 0)
                {
                    headline = "Shooter out of ammo!";
                }
                else if (ammo < 3)
                {
                    headline = "Shooter running out of ammo!";
                }
                else if (ammo < 6)
                {
                    headline = "Shooter doesn't appear to be slowing down!";
                }
                else
                {
                    headline = "Shooter appears fully stocked!";
                }
                break;
                
            case HeadlineType.Twitter:
                // Random.Range with int bounds excludes the upper bound, so this is 0 or 1 and one
                // of the two branches below always matches.
                int headlineNumber = Random.Range(0, 2);
                
                if (GameMaster.i.GetSetting(GameMaster.Setting.HashtagAppropriation))
                {
                    if (headlineNumber == 0)
                    {
                        headline = "Join the discussion! #BlockLivesMatter!";
                    }
                    else if (headlineNumber == 1)
                    {
                        headline = "Tweet your thoughts to #BlockLivesMatter!";
                    }

                }
                else
                {
                    headline = "Robin please add headline";
                }
                
                break;

            case HeadlineType.OtherNews:
                headline = otherNewsHeadlines[Random.Range(0, otherNewsHeadlines.Length)];
                break;

            case HeadlineType.Custom:
                headline = customHeadline;
                break;

            default:
                break;
        }

        m_textMeshPro.text = headline;

        // The pending headline becomes current, and Update compares timer against its duration.
        currentHeadline = nextHeadline;
        currentHeadlineTime = nextHeadlineTime;

        // Without a GameMaster the next headline is not picked again, so the same kind repeats
        // with the same duration.
        if (GameMaster.i)
        {
            // No kills yet means the start list. Kills with no player means the end list, and
            // anything else the in-game list. Each duration is a random float between
            // minHeadlineTime and maxHeadlineTime.
            if (GameMaster.i.numberOfKills == 0)
            {
                nextHeadline = startHeadlineTypes[Random.Range(0, startHeadlineTypes.Length)];
                nextHeadlineTime = Random.Range(minHeadlineTime, maxHeadlineTime);
            }
            else if (GameMaster.i.numberOfKills > 0 && GameMaster.i.player == null)
            {
                nextHeadline = endHeadlineTypes[Random.Range(0, endHeadlineTypes.Length)];
                nextHeadlineTime = Random.Range(minHeadlineTime, maxHeadlineTime);
            }
            else
            {
                nextHeadline = gameHeadlineTypes[Random.Range(0, gameHeadlineTypes.Length)];
                nextHeadlineTime = Random.Range(minHeadlineTime, maxHeadlineTime);
            }
        }
    }

    public void Reset()
    {
        // Not queued, so the first starting headline shows at once for startingTimer seconds. It
        // is ignored while a queued custom headline is waiting, because SendHeadline returns early
        // in that case.
        SendHeadline(startingHeadlines[0], startingTimer);
    }
}
