using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo.UI
{
    /// <summary>
    /// A tip shown for some seconds, then closed; a new tip replaces the one showing.
    /// </summary>
    [VLabWnd(WndGroupType.Remind)]
    public class ShowTipWnd : VLabWndBase
    {
        [SerializeField]
        private Text _text;

        public static void ShowTipInfo(string text, float time)
        {
            VLabUIComponent.Instance.OpenWnd<ShowTipWnd>().SetShowText(text, time);
        }

        public void SetShowText(string text, float time = 2f)
        {
            _text.text = text;
            StopAllCoroutines();
            StartCoroutine(CloseLater(time));
        }

        private IEnumerator CloseLater(float time)
        {
            yield return new WaitForSeconds(time);
            CloseWnd();
        }
    }
}
