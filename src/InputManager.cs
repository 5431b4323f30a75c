/*
 * Maps each game action to keyboard keys and gamepad input, and answers per-frame "pressed this
 * frame" and "held" queries through Unity's Input class. The four directions each keep one
 * rebindable key and also read the "Horizontal" and "Vertical" axes, which are turned into
 * one-shot edges by latched static state. The other actions keep an array of keys plus one fixed
 * joystick button. Setters rewrite these static bindings, widening a modifier to its left/right
 * pair. The options getters and GetInputName read the first key of each array.
 */
using UnityEngine;

public static class InputManager
{
    private static KeyCode m_left = KeyCode.LeftArrow;
    private static KeyCode m_right = KeyCode.RightArrow;
    private static KeyCode m_up = KeyCode.UpArrow;
    private static KeyCode m_down = KeyCode.DownArrow;
    /// <summary>
    /// Every key in an action's array triggers that action; index 0 is the one shown by name and
    /// returned by the options getters.
    /// </summary>
    private static KeyCode[] m_skip = {
        KeyCode.LeftControl,
        KeyCode.RightControl
    };
    private static KeyCode[] m_menu = {
        KeyCode.Escape
    };
    private static KeyCode[] m_lyre = {
        KeyCode.Space
    };
    private static KeyCode[] m_interact = {
        KeyCode.Return
    };

    /// <summary>
    /// Index order is left, right, up, down, skip, lyre, interact, menu; any other index returns
    /// the empty string. Example: index 4 with the default skip keys reads LeftControl and yields
    /// "Control".
    /// </summary>
    public static string GetInputName(int inputIndex) {
        string result = "";

        switch (inputIndex) {
            case 0:
                result = m_left.ToString();
                break;
            case 1:
                result = m_right.ToString();
                break;
            case 2:
                result = m_up.ToString();
                break;
            case 3:
                result = m_down.ToString();
                break;
            case 4:
                result = GetStringForPair(m_skip);
                break;
            case 5:
                result = GetStringForPair(m_lyre);
                break;
            case 6:
                result = GetStringForPair(m_interact);
                break;
            case 7:
                result = GetStringForPair(m_menu);
                break;
        }

        return result;
    }

    /// <summary>
    /// Only left modifiers need checking because GetKeyWithPairs always puts the left key first;
    /// any other key uses its enum name.
    /// </summary>
    private static string GetStringForPair(KeyCode[] keys) {
        string result = keys[0].ToString();
            
        if (keys[0] == KeyCode.LeftAlt) 
            result = "Alt";
        if (keys[0] == KeyCode.LeftControl) 
            result = "Control";
        if (keys[0] == KeyCode.LeftShift) 
            result = "Shift";

        return result;
    }

    // CALLS
    public static bool GetLeftDown() {
        // True on the frame the key goes down or the horizontal axis first passes -0.5, so
        // keyboard and stick share one query.
        return Input.GetKeyDown(m_left) || GetHorizontalAxisDown() == -1;
    }
    public static bool GetRightDown() {
        return Input.GetKeyDown(m_right) || GetHorizontalAxisDown() == 1;
    }
    public static bool GetUpDown() {
        return Input.GetKeyDown(m_up) || GetVerticalAxisDown() == 1;
    }
    public static bool GetDownDown() {
        return Input.GetKeyDown(m_down) || GetVerticalAxisDown() == -1;
    }
    /// <summary>
    /// The joystick button is fixed here and is not changed by SetSkip, so a gamepad keeps working
    /// after keyboard rebinding.
    /// </summary>
    public static bool GetSkipDown() {
        if (Input.GetKeyDown(KeyCode.JoystickButton3)) return true;
        foreach (KeyCode key in m_skip) {
            if (Input.GetKeyDown(key)) return true;
        }
        return false;
    }
    public static bool GetMenuDown() {
        if (Input.GetKeyDown(KeyCode.JoystickButton7)) return true;
        foreach (KeyCode key in m_menu) {
            if (Input.GetKeyDown(key)) return true;
        }
        return false;
    }
    public static bool GetLyreDown() {
        if (Input.GetKeyDown(KeyCode.JoystickButton2)) return true;
        foreach (KeyCode key in m_lyre) {
            if (Input.GetKeyDown(key)) return true;
        }
        return false;
    }
    public static bool GetInteractDown() {
        if (Input.GetKeyDown(KeyCode.JoystickButton0)) return true;
        foreach (KeyCode key in m_interact) {
            if (Input.GetKeyDown(key)) return true;
        }
        return false;
    }
    /// <summary>
    /// Unlike GetLyreDown this uses GetKey, so it stays true on every frame the button or a bound
    /// key is held.
    /// </summary>
    public static bool GetLyre() {
        if (Input.GetKey(KeyCode.JoystickButton2)) return true;
        foreach (KeyCode key in m_lyre) {
            if (Input.GetKey(key)) return true;
        }
        return false;
    }
    public static bool GetInteract() {
        if (Input.GetKey(KeyCode.JoystickButton0)) return true;
        foreach (KeyCode key in m_interact) {
            if (Input.GetKey(key)) return true;
        }
        return false;
    }

    // SETDOWN
    public static void SetLeft(KeyCode key) {
        m_left = key;
    }
    public static void SetRight(KeyCode key) {
        m_right = key;
    }
    public static void SetUp(KeyCode key) {
        m_up = key;
    }
    public static void SetDown(KeyCode key) {
        m_down = key;
    }
    public static void SetSkip(KeyCode key) {
        // The whole array is replaced, so SetSkip(RightControl) binds both LeftControl and
        // RightControl.
        m_skip = GetKeyWithPairs(key);
    }
    public static void SetMenu(KeyCode key) {
        m_menu = GetKeyWithPairs(key);
    }
    public static void SetLyre(KeyCode key) {
        m_lyre = GetKeyWithPairs(key);
    }
    public static void SetInteract(KeyCode key) {
        m_interact = GetKeyWithPairs(key);
    }

    /// <summary>
    /// A left or right Alt, Control or Shift becomes the pair with the left key first; any other
    /// key becomes a one-element array. Example: RightShift gives { LeftShift, RightShift }.
    /// </summary>
    private static KeyCode[] GetKeyWithPairs(KeyCode key) {
        KeyCode[] result = new KeyCode[] { key };
            
        if (key == KeyCode.LeftAlt || key == KeyCode.RightAlt) 
            result = new KeyCode[] { KeyCode.LeftAlt, KeyCode.RightAlt };
        else if (key == KeyCode.LeftControl || key == KeyCode.RightControl) 
            result = new KeyCode[] { KeyCode.LeftControl, KeyCode.RightControl };
        else if (key == KeyCode.LeftShift || key == KeyCode.RightShift) 
            result = new KeyCode[] { KeyCode.LeftShift, KeyCode.RightShift };

        return result;
    }

    // USED FOR OPTIONS
    public static KeyCode GetLeftCode() {
        return m_left;
    }
    public static KeyCode GetRightCode() {
        return m_right;
    }
    public static KeyCode GetUpCode() {
        return m_up;
    }
    public static KeyCode GetDownCode() {
        return m_down;
    }
    /// <summary>
    /// Returns the left key of a pair, so after SetSkip(RightShift) this reports LeftShift.
    /// </summary>
    public static KeyCode GetSkipCode() {
        return m_skip[0];
    }
    public static KeyCode GetMenuCode() {
        return m_menu[0];
    }
    public static KeyCode GetLyreCode() {
        return m_lyre[0];
    }
    public static KeyCode GetInteractCode() {
        return m_interact[0];
    }

    // USEFULL FUNCTIONS
    static bool wasHorizontalDown = false;
    /// <summary>
    /// Frame of the last reported edge; -1 means no edge yet, and the latch is cleared only by a
    /// call made while the axis is back in the dead zone.
    /// </summary>
    static int horizontalDownFrame = -1;
    /// <summary>
    /// Returns 1 or -1 only on the frame the axis first crosses 0.5 in magnitude, then 0 until it
    /// falls back inside (-0.5, 0.5). The edge is kept for its whole frame, so GetLeftDown and
    /// GetRightDown called in one frame both see it.
    /// </summary>
    static int GetHorizontalAxisDown() {
        if (wasHorizontalDown) {
            // Repeats the edge's direction from the current axis value, which Unity keeps fixed
            // within a frame.
            if (horizontalDownFrame == Time.frameCount) {
                return Input.GetAxis("Horizontal") > 0 ? 1 : -1;
            }
            // An axis of exactly 0.5 or -0.5 neither clears the latch nor starts an edge; this
            // call still returns 0, and a new push is reported on a later call.
            if (Input.GetAxis("Horizontal") < 0.5f && Input.GetAxis("Horizontal") > -0.5f) {
                wasHorizontalDown = false;
            }
        } else {
            if (Input.GetAxis("Horizontal") > 0.5f) {
                wasHorizontalDown = true;
                horizontalDownFrame = Time.frameCount;
                return 1;
            } else if (Input.GetAxis("Horizontal") < -0.5f) {
                wasHorizontalDown = true;
                horizontalDownFrame = Time.frameCount;
                return -1;
            }
        }
        return 0;
    }

    static bool wasVerticalDown = false;
    static int verticalDownFrame = -1;
    /// <summary>
    /// Same latch as the horizontal one; a positive axis counts as up and a negative one as down.
    /// </summary>
    static int GetVerticalAxisDown() {
        if (wasVerticalDown) {
            if (verticalDownFrame == Time.frameCount) {
                return Input.GetAxis("Vertical") > 0 ? 1 : -1;
            }
            if (Input.GetAxis("Vertical") < 0.5f && Input.GetAxis("Vertical") > -0.5f) {
                wasVerticalDown = false;
            }
        } else {
            if (Input.GetAxis("Vertical") > 0.5f) {
                wasVerticalDown = true;
                verticalDownFrame = Time.frameCount;
                return 1;
            } else if (Input.GetAxis("Vertical") < -0.5f) {
                wasVerticalDown = true;
                verticalDownFrame = Time.frameCount;
                return -1;
            }
        }
        return 0;
    }
}
