/*
 * Holds one Button reference, set from the inspector, for a UI screen.
 */
using UnityEngine.UI;
using UnityEngine;

public class UIScreen : MonoBehaviour
{
    public Button firstHightlighted;
}
