/*
 * Opens a fixed channel page through Application.OpenURL when OpenUrlYouTube is invoked.
 */
using UnityEngine;

public class ButtonYouTube : MonoBehaviour {

    public void OpenUrlYouTube()
    {
        Application.OpenURL("https://www.youtube.com/channel/YOUR_CHANNEL_ID?sub_confirmation=1");
    }
}
