// Stand-in for the input-device libraries: the device listener, the input event system and the cursor styles.
// Starting the event system makes the virtual gamepad, which the listener reports; the cursor is the style of
// the highest priority among those set active, the latest set among equals.
using System;
using System.Collections.Generic;

namespace SRInputDeviceLib
{
    public static class SRDeviceInputListener
    {
        public static event Action<int> OnAfterCreateGamePadFinish;

        internal static void GamePadCreated(int id) => OnAfterCreateGamePadFinish?.Invoke(id);
    }
}

namespace SRInputEventSystemLib
{
    public class InputEventSystemManager
    {
        public void StartSystem(string inputName, string configRoot)
        {
            SRInputDeviceLib.SRDeviceInputListener.GamePadCreated(0);
        }
    }

    public static class SREventFacade
    {
        public static readonly InputEventSystemManager inputEventSystemManager = new InputEventSystemManager();
    }
}

namespace SRInputInteractiveLib.Custom
{
}

namespace SRInputInteractiveLib
{
    public class CursorUtility
    {
        public static CursorUtility Instance { get; } = new CursorUtility();

        readonly List<KeyValuePair<string, int>> m_Active = new List<KeyValuePair<string, int>>();

        /// <summary>The style shown: the active one with the highest priority (the latest among equals), or "None".</summary>
        public string Current
        {
            get
            {
                string best = "None";
                int priority = int.MinValue;
                foreach (var kv in m_Active)
                {
                    if (kv.Value >= priority)
                    {
                        best = kv.Key;
                        priority = kv.Value;
                    }
                }
                return best;
            }
        }

        public void InitData(string configPath) => m_Active.Clear();

        public void SetActiveCursor(string name, int priority = 0)
        {
            DisactiveCursor(name);
            m_Active.Add(new KeyValuePair<string, int>(name, priority));
        }

        public void DisactiveCursor(string name, int priority = 0) => m_Active.RemoveAll(kv => kv.Key == name);
    }
}
