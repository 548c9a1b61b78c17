// Stand-in for the EasyTouch joystick argument (MovingJoystick), which cannot be had here. The
// scripts take it in their joystick messages and read nothing from it.
public class MovingJoystick
{
}
