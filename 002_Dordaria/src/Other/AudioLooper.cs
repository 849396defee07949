/*
 * Plays a clip from FirstStartPoint, then keeps looping it between StartPoint and EndPoint, with
 * EndPoint 0 meaning the clip's full length. StartLoop and Stop switch this looping by enabling or
 * disabling the component, which gates Update.
 */
using UnityEngine;

namespace Dordaria.Other
{
public class AudioLooper : MonoBehaviour
{
    public AudioSource a;
    public float FirstStartPoint;
    public float StartPoint;
    public float EndPoint;
    public float ActualPoint;

    private void Start()
    {
        a.time = FirstStartPoint;
        if (EndPoint == 0)
        {
            EndPoint = a.clip.length;
        }
    }

    public void StartLoop()
    {
        enabled = true;
    }

    public void Stop()
    {
        enabled = false;
    }

    /// <summary>
    /// Restarts playback that has stopped and jumps back once EndPoint is reached. ActualPoint
    /// mirrors the current playback time.
    /// </summary>
    void Update()
    {
        if (!a.isPlaying)
        {
            a.time = StartPoint;
            a.Play();
        }
        if (a.time >= EndPoint)
        {
            a.time = StartPoint;
        }
        ActualPoint = a.time;

    }
}
}
