/*
 * Enumerates the two modes, playing and paused, a visual playable can be in.
 */
using UnityEngine;
using Tween;

public enum VisualPlayableMode { Playing, Paused }
