// Stand-in for the ColorPicker script (not its code): only whether the picker is shown.
using UnityEngine;

public class ColorPicker : MonoBehaviour
{
    public bool showPicker;
}
