/*
 * Keyframe whose rotation faces along the direction from From to To, with position and scale taken
 * from its own transform; if either end is missing it yields an all-zero TRS.
 */
using UnityEngine;

public class VisualTRSLookRotationKeyframe : VisualTRSKeyframe
{
    public Transform From;
    public Transform To;

    public override TRS Content
    {
        get
        {
            if (this.From == null || this.To == null)
                return new TRS();

            return new TRS(this.LocalPosition ? this.transform.localPosition : this.transform.position, 
                           Quaternion.LookRotation(this.To.position - this.From.position), 
                           this.LocalScale ? this.transform.localScale : this.transform.lossyScale);
        }
    }
}
