/*
 * Holds a notification's id and message, read only through getters. The gui and video ids default
 * to -1 when omitted.
 */
using UnityEngine;

public class Notification
{
    int id, gui, videoId;
    string message;

    public Notification(int id, string message, int gui = -1, int videoId = -1)
    {
        this.id = id;
        this.message = message;
        this.gui = gui;
        this.videoId = videoId;
    }

    public int getId() => id;
    public string getMessage() => message;
    public int getGui() => gui;
    public int getVideoId() => videoId;
}
