/*
 * Writes each refreshed float to the light's intensity, and skips the write while no Light is
 * assigned.
 */
using UnityEngine;

public class LightIntesityListener : VisualListener<float>
{
    public Light Light;

    public override void Refresh(float value)
    {
        if(this.Light != null)
        {
            this.Light.intensity = value;
        }
    }
}
