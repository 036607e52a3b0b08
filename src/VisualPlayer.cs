/*
 * Drives one playable each frame from Update or FixedUpdate and steps it forward or backward by
 * the frame time, as State says. Refresh then reads the overflow the playable reports: None drops
 * it, Repeat wraps to the other end, and Yoyo reverses direction. The control methods change State
 * and may first move the playable to one end.
 */
using UnityEngine;

public class VisualPlayer : MonoBehaviour
{
    public enum PlayMode { Paused, Play, PlayBackwards }
    public enum LoopMode { None, Repeat, Yoyo }
    public enum UpdateMode { Update, FixedUpdate }

    public PlayMode State;
    public LoopMode Loop;

    public UpdateMode RefreshMode;

    public VisualPlayable Playable;

    private bool _MoveToEnd;

    public void Start()
    {
        if (this.State == PlayMode.PlayBackwards)
        {
            // The playable may build its clip in a Start that runs after this one, so the first
            // Refresh makes the move to the end.
            this._MoveToEnd = true;
        }
    }

    public void Refresh(float time)
    {
        Tween.PlayableInfo info;

        if (this._MoveToEnd)
        {
            this._MoveToEnd = false;
            // float.MaxValue lies past any duration, so this move lands on the end.
            Playable.MoveTo(float.MaxValue);
        }

        switch (this.State)
        {
            case PlayMode.Play:
                this.Playable.Step(time, out info);
                break;
            case PlayMode.PlayBackwards:
                this.Playable.Step(-time, out info);
                break;
            // While paused, info is all zero, so neither overflow branch does anything.
            default:
                info = default;
                break;
        }

        // A zero-length playable has nothing to wrap into, so Yoyo only flips the direction and
        // Repeat leaves it as it is.
        if (info.Duration == 0f)
        {
            if (info.TimeOverflow != 0f)
            {
                switch(this.State)
                {
                    case PlayMode.Play:
                        switch(this.Loop)
                        {
                            case LoopMode.Repeat: break;
                            case LoopMode.Yoyo:
                                this.State = PlayMode.PlayBackwards;
                                break;
                        }
                        break;
                    case PlayMode.PlayBackwards:
                        switch(this.Loop)
                        {
                            case LoopMode.Repeat: break;
                            case LoopMode.Yoyo:
                                this.State = PlayMode.Play;
                                break;
                        }
                        break;
                }
            }
        }
        else
        {
            // The loop runs until the overflow is used up, because one frame can cross an end more
            // than once; None clears the overflow and leaves State as it is.
            while (info.TimeOverflow != 0f)
            {
                switch (this.State)
                {
                    case PlayMode.Play:
                        switch (this.Loop)
                        {
                            case LoopMode.None: info.TimeOverflow = 0; break;
                            case LoopMode.Repeat:
                                Debug.Log(info.TimeOverflow);
                                // Going forward, overflow is the time past the end, so Repeat
                                // restarts at that offset: an overflow of 0.2 moves the playable
                                // to 0.2.
                                this.Playable.MoveTo(info.TimeOverflow, out info);
                                break;
                            case LoopMode.Yoyo:
                                // Yoyo bounces back from the end: a duration of 2 and an overflow
                                // of 0.2 give time 1.8.
                                time = info.Duration - info.TimeOverflow;
                                this.Playable.MoveTo(time, out info);
                                this.State = PlayMode.PlayBackwards;
                                break;
                        }
                        break;
                    case PlayMode.PlayBackwards:
                        switch (this.Loop)
                        {
                            case LoopMode.None: info.TimeOverflow = 0; break;
                            case LoopMode.Repeat:
                                // Going backward, overflow is negative, so a duration of 2 and an
                                // overflow of -0.1 wrap to 1.9, while Yoyo below gives 0.1 and
                                // turns forward.
                                time = info.Duration + info.TimeOverflow;
                                this.Playable.MoveTo(time, out info);
                                break;
                            case LoopMode.Yoyo:
                                time = 0 - info.TimeOverflow;
                                this.Playable.MoveTo(time, out info);
                                this.State = PlayMode.Play;
                                break;
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Only the callback that matches RefreshMode calls Refresh, so the playable advances once per
    /// frame or once per physics step.
    /// </summary>
    public void Update()
    {
        if (this.RefreshMode == UpdateMode.Update)
            this.Refresh(Time.deltaTime);
    }

    public void FixedUpdate()
    {
        if (this.RefreshMode == UpdateMode.FixedUpdate)
            this.Refresh(Time.fixedDeltaTime);
    }

    #region Player's controls

    public void Play()
    {
        this.State = PlayMode.Play;
    }

    public void PlayBackwards(bool moveToEnd = false)
    {
        if(moveToEnd)
        {
            this.Playable.MoveTo(float.MaxValue);
        }
        this.State = PlayMode.PlayBackwards;
    }

    public void Pause()
    {
        this.State = PlayMode.Paused;
    }

    /// <summary>
    /// Stop and Replay both rewind to time zero and differ only in the State they leave.
    /// </summary>
    public void Stop()
    {
        this.Playable.MoveTo(0);
        this.State = PlayMode.Paused;
    }

    public void Replay()
    {
        this.Playable.MoveTo(0);
        this.State = PlayMode.Play;
    }

    public void ReplayBackwards()
    {
        this.Playable.MoveTo(float.MaxValue);
        this.State = PlayMode.PlayBackwards;
    }

    #endregion
}
