/*
 * Base for components that receive each new animated value through Refresh.
 */
using UnityEngine;

public abstract class VisualListener<T> : MonoBehaviour
{
    public abstract void Refresh(T value);
}
