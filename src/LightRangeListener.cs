/*
 * Writes each refreshed float to the light's range, and does nothing while no Light is assigned.
 */
using UnityEngine;

public class LightRangeListener : VisualListener<float>
{
    public Light Light;

    public override void Refresh(float value)
    {
        if (this.Light != null)
        {
            this.Light.range = value;
        }
    }
}
