/*
 * Shows a localized title on a panel and handles its close button. Start wires the button, finds
 * the title text, subscribes to language changes and applies the current language; OnDestroy
 * removes the subscription. Closing switches off the data toggle on the right toolbar window and
 * records a tracking event.
 */
using MultiLanguage;
using RalvoRo;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ExperimentalData : MonoBehaviour {
    [SerializeField] private Button btnClose;

    // title text
    private Text titleTxt;

    private RightToolBarWnd rightToolBarWnd;

    private void Start()
    {
        btnClose.onClick.AddListener(delegate ()
        {
            CloseUI();
        });

        // Must be found before Setlanguage runs, since Setlanguage writes to it.
        titleTxt = transform.Find("ExperimentalData/TopPanel/Text").GetComponent<Text>();

        MultiLanguageManager.Instance.OnLanguageChanged += OnLanguageChangedEvent;
        Setlanguage();
    }

    private void OnDestroy()
    {
        // Unsubscribing stops the singleton manager from calling into this destroyed component.
        MultiLanguageManager.Instance.OnLanguageChanged -= OnLanguageChangedEvent;
    }

    private void OnLanguageChangedEvent(object sender, EventArgs e)
    {
        Setlanguage();
    }

    private void CloseUI()
    {
        // The window is looked up once and cached; if it is not found, the field stays null and
        // the lookup is tried again on the next close.
        if (rightToolBarWnd == null)
        {
            rightToolBarWnd = RalvoRo.UI.VLabUIComponent.Instance.FindWnd<RightToolBarWnd>();
        }

        if (rightToolBarWnd != null)
        {
            rightToolBarWnd.CloseTog(RightPanelTogType.DataTogType);
        }

        RalvoRo.NDDataHelper.AddEvent("playbackmode001008004001");
    }

    private void Setlanguage()
    {
        titleTxt.text = MultiLanguageManager.Instance.GetStringByID("Multi_ShiYanShuJu");
    }
}
