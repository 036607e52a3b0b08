using Tween;
using UnityEngine;

/// <summary>
/// A MonoBehaviour that exposes the IPlayable contract, so players and collections can drive it.
/// </summary>
public abstract class VisualPlayable : MonoBehaviour, IPlayable
{
    #region Getters

    public abstract float Progress
    { get; }

    public abstract float Duration
    { get; }

    #endregion

    #region Global Functions

    /// <summary>
    /// Forcefully change the internal progress.
    /// Positive values will progress while negative values will regress.
    /// </summary>
    /// <param name="time">The new progress to be updated with.</param>
    public abstract void Step(float time, out PlayableInfo info);

    /// <summary>
    /// Forcefully change the internal progress.
    /// Positive values will progress while negative values will regress.
    /// Will not return information about the progress.
    /// </summary>
    /// <param name="time">The new progress to be updated with.</param>
    public abstract void Step(float time);

    /// <summary>
    /// Forcefully update the internal progress to a specific value.
    /// </summary>
    /// <param name="time">The new progress that will be updated with.</param>
    public abstract void MoveTo(float time, out PlayableInfo info);

    /// <summary>
    /// Forcefully update the internal progress to a specific value.
    /// Will not return information about the progress.
    /// </summary>
    /// <param name="time">The new progress that will be updated with.</param>
    public abstract void MoveTo(float time);

    #endregion
}
