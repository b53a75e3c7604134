// Stand-in for NGUI's RealTime (UI kit): time that ignores the time scale; the player runs in fixed game-time steps, so it is Time.time.
using UnityEngine;

public class RealTime : MonoBehaviour
{
    public static float time
    {
        get { return Time.time; }
    }
}
