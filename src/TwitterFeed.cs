/*
 * Scrolls a TextMeshProUGUI line leftwards to form an endless ticker filled from a downloaded text
 * feed. Start begins the download, and when it finishes the feed's lines replace the text and the
 * object becomes active. Each frame the object moves left by scrollSpeed, and its right edge is
 * compared with screenBounds. Passing y makes one copy at that edge plus loopOffset, and passing x
 * destroys this object. Each copy runs its own Start, so it downloads the feed again and later
 * makes its own copy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;


public class TwitterFeed : MonoBehaviour {

    public Vector2 screenBounds;
    public float scrollSpeed;
    public Vector3 loopOffset;
    private bool hasSelfDuplicated;
    private bool isActive;
    
    private TextMeshProUGUI m_textMeshPro;

    void Start ()
    {
        m_textMeshPro = this.gameObject.GetComponent<TextMeshProUGUI>();
        hasSelfDuplicated = false;
        isActive = false;
        
        StartCoroutine(GetTwitterFeed());
	}
	
	void Update ()
    {
        if (m_textMeshPro)
        {
            Vector3 pos = this.transform.position;
            pos.x -= scrollSpeed * Time.deltaTime;
            this.transform.position = pos;
            
            // Right edge: twice bounds.extents is the text width, scaled by the world x scale. For
            // example, extents.x 100 with lossyScale.x 0.01 puts the edge 2 units to the right.
            Vector3 nextPos = this.transform.position + (m_textMeshPro.bounds.extents * 2.0f * this.transform.lossyScale.x);
            
            //Duplicate
            if (nextPos.x <= screenBounds.y && !hasSelfDuplicated && isActive)
            {
                hasSelfDuplicated = true;
                Transform dupe = Instantiate(this.transform, new Vector3(nextPos.x, this.transform.position.y, this.transform.position.z) + loopOffset, this.transform.rotation) as Transform;
                // worldPositionStays is true, so the copy keeps its spawn position; local scale
                // and name are then copied from this object.
                dupe.SetParent(this.transform.parent, true);
                dupe.localScale = this.transform.localScale;
                dupe.name = this.transform.name;
            }
            
            //Destroy
            if (nextPos.x <= screenBounds.x)
            {
                Destroy(this.gameObject);
            }
        }
	}

    IEnumerator GetTwitterFeed()
    {
        string url = "http://feed.example/BlockLivesMatter/tweets.txt";
        WWW www = new WWW(url);

        // Waits until the request finishes before its text is read.
        yield return www;

        if (m_textMeshPro == null)
        {
            m_textMeshPro = this.gameObject.GetComponent<TextMeshProUGUI>();
        }

        if (GameMaster.i.debug)
        {
            Debug.LogWarning("Text length is: " + www.text.Length);            
        }
        
        if (m_textMeshPro)
        {
            // An empty response keeps the existing text, but the ticker still becomes active
            // below.
            if (www.text.Length > 0)
            {
                string newText = string.Empty;

                // Example: "a\nb" builds "a  -  b  -  ", and removing the last five characters
                // leaves "a  -  b". Trim also strips a carriage return left by CRLF line ends.
                foreach (string line in www.text.Split('\n'))
                {
                    newText += (line.Trim() + "  -  ");
                }

                //Remove extra spaces and dash
                newText = newText.Substring(0, newText.Length - 5);

                m_textMeshPro.text = newText;
            }

            // Set only when the text component exists; without it Update does nothing anyway.
            isActive = true;
        }
    }
}
