/*
 * Shared gameplay constants; the lane width is a third of the street width, about 3.17 units.
 */
using UnityEngine;

public class Common
{
    public const string IDLeaderBoardScore = "111111111111111111";
    public const string urlRate = "https://play.google.com/store/apps/details?id=com.1111.111111";
    public const string shareString = "Hey! I'm playing 1111111111111. Get your xxxxxx and let those @@@@@@ roll!";

    public const float cStreetWidth = 9.5f;
    public const float cLaneWidth = cStreetWidth / 3.0f;

    public const float cSpeedSmoothing = 2.0f;

    public const float cGravity = 30.0f;

    /// <summary>
    /// Scales forward distance into extra run speed in Game's speed factor.
    /// </summary>
    public const float cPositionFactor = 0.00025f;

}
