/*
 * Keyframe that takes position and scale from its own transform. With a Target, its rotation faces
 * from this object's world position toward the target and ignores LocalRotation; without one, it
 * uses its own rotation.
 */
using UnityEngine;

public class VisualTRSLookAtKeyframe : VisualTRSKeyframe
{
    public Transform Target;

    public override TRS Content
    {
        get
        {
            if (this.Target == null)
            {
                return new TRS(this.LocalPosition ? this.transform.localPosition : this.transform.position,
                               this.LocalRotation ? this.transform.localRotation : this.transform.rotation,
                               this.LocalScale ? this.transform.localScale : this.transform.lossyScale);
            }
            else
            {
                return new TRS(this.LocalPosition ? this.transform.localPosition : this.transform.position,
                               Quaternion.LookRotation(this.Target.position - this.transform.position),
                               this.LocalScale ? this.transform.localScale : this.transform.lossyScale);
            }
        }
    }
}
