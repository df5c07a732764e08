// Stand-in for the Twitter client behind MainManager.twitterController: nothing is posted; each tweet's text
// and image are kept in a folder (<persistentDataPath>/twitter) and success is reported.
using System;
using System.IO;
using UnityEngine;

public class TwitterController
{
    public string Folder
    {
        get { return Path.Combine(Application.persistentDataPath, "twitter"); }
    }

    public void TweetImage(string text, byte[] image, Action success, Action failure)
    {
        try
        {
            Directory.CreateDirectory(Folder);
            string name = DateTime.Now.ToString("yyyyMMdd-HHmmss-fff");
            File.WriteAllText(Path.Combine(Folder, name + ".txt"), text);
            File.WriteAllBytes(Path.Combine(Folder, name + ".png"), image);
        }
        catch (Exception e)
        {
            Debug.LogError("TwitterController.TweetImage : " + e.Message);
            failure?.Invoke();
            return;
        }
        success?.Invoke();
    }
}
