// Stand-in for Rewired's controller extensions (Rewired.ControllerExtensions, Rewired.Platforms.PS4):
// DualShock 4 / DualSense / PS4 gamepad extensions that only keep state (vibration, light, touches).
using UnityEngine;

namespace Rewired.ControllerExtensions
{
    public enum DualShock4MotorType { WeakMotor = 0, StrongMotor = 1 }

    public interface IDualShock4Extension
    {
        bool GetTouchPosition(int touchIndex, out Vector2 position);
        void SetVibration(float leftMotorLevel, float rightMotorLevel);
        void StopVibration();
        void SetLightColor(Color color);
    }

    /// <summary>
    /// Only stores what it is given. Vibration levels and light colour are kept for reading back,
    /// and touches come from the touches list. Rewired's real extension drives the pad's motors and
    /// light bar and reads its touchpad.
    /// </summary>
    public class DualShock4Extension : Controller.Extension, IDualShock4Extension
    {
        // Stand-in state: touch positions (0..1) the host or a test sets; an empty list means no touch.
        public readonly System.Collections.Generic.List<Vector2> touches = new System.Collections.Generic.List<Vector2>();
        public float leftMotorLevel, rightMotorLevel;
        public Color lightColor = Color.white;

        public int touchCount => touches.Count;

        public bool GetTouchPosition(int touchIndex, out Vector2 position)
        {
            bool ok = touchIndex >= 0 && touchIndex < touches.Count;
            position = ok ? touches[touchIndex] : Vector2.zero;
            return ok;
        }

        public void SetVibration(float leftMotorLevel, float rightMotorLevel)
        {
            this.leftMotorLevel = leftMotorLevel;
            this.rightMotorLevel = rightMotorLevel;
        }

        public void StopVibration() { leftMotorLevel = rightMotorLevel = 0f; }
        public void SetLightColor(Color color) { lightColor = color; }
    }

    public class DualSenseExtension : Controller.Extension
    {
        public float weakMotorLevel, strongMotorLevel;
        public Color lightColor = Color.white;

        public void SetVibration(DualShock4MotorType motor, float level)
        {
            if (motor == DualShock4MotorType.WeakMotor) weakMotorLevel = level; else strongMotorLevel = level;
        }

        public void StopVibration() { weakMotorLevel = strongMotorLevel = 0f; }
        public void SetLightColor(Color color) { lightColor = color; }
    }
}

namespace Rewired.Platforms.PS4
{
    public enum PS4GamepadMotorType { WeakMotor = 0, StrongMotor = 1 }

    public class PS4GamepadExtension : Controller.Extension
    {
        public float weakMotorLevel, strongMotorLevel;
        public Color lightColor = Color.white;

        public void SetVibration(PS4GamepadMotorType motor, float level)
        {
            if (motor == PS4GamepadMotorType.WeakMotor) weakMotorLevel = level; else strongMotorLevel = level;
        }

        public void StopVibration() { weakMotorLevel = strongMotorLevel = 0f; }
        public void SetLightColor(Color color) { lightColor = color; }
        public void ResetLight() { lightColor = Color.white; }
    }
}
