// Stand-in of the head-mounted display's gamepad: a button is held while a caller has set it so.
public static class OVRGamepadController {
	public static bool[] buttonsHeld = new bool[16];

	public static bool GPC_GetButton(int button) { return buttonsHeld[button]; }
}
