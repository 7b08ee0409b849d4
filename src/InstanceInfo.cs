/*
 * Holds scene references assigned in the Unity inspector, so other scripts can reach UI panels,
 * animators, rocket prefabs, sprite arrays and video assets through one component.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class InstanceInfo : MonoBehaviour
{
    public GameObject gTeamText;

    public Animator aAnimate;
    public Animator aAnimate2;

    public Animator aAnimateCross;

    public Animator aUpgradeNotif;
    public GameObject gUpgradeNotif;

    public GameObject gRocketItem;
    public GameObject gCustomItem;


    public GameObject gCustomContentScroll;
    public GameObject gCustomButton;

    public GameObject gLaunchButton;

    public GameObject MoneyNotifPanel;

    public GameObject ContactRocket;
    public GameObject CarrierRocket;
    public GameObject LanderRocket;

    /// <summary>
    /// A second set of three rocket prefabs, parallel to the three above and kept under AI names.
    /// </summary>
    public GameObject AIContactRocket;
    public GameObject AICarrierRocket;
    public GameObject AILanderRocket;

    public List<GameObject> CarrierLoad;
    public Sprite[] carrierAttachmentSprites;
    public Sprite[] landerAttachmentSprites;

    //Notification
    public GameObject gNotificationTemplate;
    public GameObject FuelIndicator;
    public GameObject PullAssist;

    public Sprite[] sprites;

    //Tooltips
    public GameObject gHelpNotification;
    public Animator aAnimateHelp;

    //Drag (base building)
    public Animator aAnimateBaseBuilding;

    public GameObject gAddButton;
    public GameObject gRemoveButton;

    public Text tBlockCount;

    //Video
    public VideoClip[] clips;
    /// <summary>
    /// Assigned in the inspector alongside clips; nothing here picks a clip or starts playback.
    /// </summary>
    public VideoPlayer player;
}
