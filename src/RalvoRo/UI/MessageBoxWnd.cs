/*
 * Pairs the data a message window shows with the window that shows it. OnRefresh takes the window
 * data, copies a MessageBoxData's title and message into the two texts, and the OK button closes
 * the window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo.UI
{
    public class MessageBoxData
    {
        public string title;
        public string message;
    }

    /// <summary>
    /// A message with a title, closed by its button.
    /// </summary>
    [VLabWnd(WndGroupType.Remind)]
    public class MessageBoxWnd : VLabWndBase
    {
        [SerializeField]
        private Text _title;
        [SerializeField]
        private Text _message;
        [SerializeField]
        private Button _btnOk;

        protected override void BindEvents()
        {
            _btnOk.onClick.AddListener(CloseWnd);
        }

        protected override void OnRefresh(object wndData)
        {
            // Any other data, or null, leaves the texts as they were, so a window reused with no
            // data still shows its last message.
            MessageBoxData data = wndData as MessageBoxData;
            if (data != null)
            {
                _title.text = data.title;
                _message.text = data.message;
            }
        }
    }
}
