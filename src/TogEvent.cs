/*
 * Relays a Toggle's value changes, registered in Start, to onPointEvent subscribers along with the
 * stored callback array.
 */
using UnityEngine;
using UnityEngine.UI;
using WorthGodFramework;

public class TogEvent : MonoBehaviour {
    public event WorthGodFrameworkAction<object[], bool> onPointEvent;

    public object[] callback;
    public Toggle tog;
    public Image backimg;
    public Text text;
    public string des;

    private void Onclick(bool value)
    {
        // Skips the call when nothing has subscribed.
        if (onPointEvent != null)
        {
            onPointEvent(callback, value);
        }
    }

    private void Start()
    {
        tog.onValueChanged.AddListener(Onclick);
    }
}
