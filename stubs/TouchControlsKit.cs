// Stand-in for the touch-controls kit: the host presses the buttons and holds the sticks.
using UnityEngine;

namespace TouchControlsKit;

public class ButtonBase : MonoBehaviour
{
 public int pressedFrame = -1;
 public bool ButtonDOWN { get { return pressedFrame == Time.frameCount; } }
}

public class JoystickBase : MonoBehaviour
{
 public float AxisValueX, AxisValueY;
}
