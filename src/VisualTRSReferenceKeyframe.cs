/*
 * Keyframe that copies another Transform's position, rotation and scale in the chosen spaces, and
 * yields an all-zero TRS when no Transform is assigned.
 */
using UnityEngine;

public class VisualTRSReferenceKeyframe : VisualTRSKeyframe
{
    public Transform Transform;

    public override TRS Content
    {
        get
        {
            if (this.Transform == null)
                return new TRS();

            return new TRS(this.LocalPosition ? this.Transform.localPosition : this.Transform.position,
                           this.LocalRotation ? this.Transform.localRotation : this.Transform.rotation,
                           this.LocalScale ? this.Transform.localScale : this.Transform.lossyScale);
        }
    }
}
