/*
 * Writes each refreshed TRS onto the assigned Transform; the Set flags choose which parts are
 * written and the Local flags choose local or world space. Nothing happens while no Transform is
 * assigned.
 */
using UnityEngine;

public class VisualTRSListener : VisualListener<TRS>
{
    public Transform Transform;

    public bool LocalPosition = false;
    public bool LocalRotation = false;

    public bool SetPosition = true, SetRotation = true, SetScale = true;
    public bool LocalScale = true;

    public override void Refresh(TRS value)
    {
        if (this.Transform != null)
        {
            if (SetPosition)
            {
                if (LocalPosition) this.Transform.localPosition = value.Position;
                else this.Transform.position = value.Position;
            }

            if (SetRotation)
            {
                if (LocalRotation) this.Transform.localRotation = value.Rotation;
                else this.Transform.rotation = value.Rotation;
            }

            if (SetScale)
            {
                // Scale is always written as localScale, and asking for world scale only adds a
                // logged warning.
                if (LocalScale)
                {
                    this.Transform.localScale = value.Scale;
                }
                else
                {
                    Debug.LogWarning("World scale was not implemented!");
                    this.Transform.localScale = value.Scale;
                }
            }
        }
    }
}
