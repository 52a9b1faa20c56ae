using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RalvoRo;
using RalvoRo.LabFramework;
using System;
using LitJson;
using Object = UnityEngine.Object;
using Bounds = UnityEngine.Bounds;
using Rect = UnityEngine.Rect;
using Matrix4x4 = UnityEngine.Matrix4x4;
using RalvoRo.LabEvent;

public class UITitlebar : MonoBehaviour,IMsgReceiver
{
    public Button _btnClose;
    public Button _btnMaxSize;
    public Button _btnNormal;
    public Button _btnMiniSize;

    [SerializeField]
    Text _title;

    public GameObject objTitlebar;

    void Awake()
    {
        _btnClose.onClick.AddListener(this.OnBtnCloseClick);
        _btnMaxSize.onClick.AddListener(this.OnBtnMaxsizeClick);
        _btnNormal.onClick.AddListener(this.OnBtnNormalClick);
        _btnMiniSize.onClick.AddListener(this.OnBtnMinisizeClick);
        //注册Msg接收
        SetTitle();
        MsgReceiverExtent.RegisterMsgUI(this, "*", ProcessUIMsg);
        _btnNormal.gameObject.SetActive(false);        
        Win32Frame.OnWindowModeChangeCallback += OnWindowModeChangeNotify;
    }

    void OnDestroy()
    {
        Win32Frame.OnWindowModeChangeCallback -= OnWindowModeChangeNotify;
    }

    void ProcessUIMsg(string msgName,object obj)
    {
        if (msgName =="New" || msgName == "Open" || msgName == "Save")
        {
            SetTitle();
        }
    }

    public void SetTitle()
    {
        string title = LabConstants.LabDefaultTitle;
        if (string.IsNullOrEmpty(RaldeDor.LabName)==false)
        {
            title = RaldeDor.LabName;
        }


        _title.text = title;
    }   
    void Start()
    {
        Win32Frame.AddNCHitTest(objTitlebar);
    }

    void OnBtnCloseClick()
    {
        StartCoroutine(DelayExecute(0.1f));
    }

    IEnumerator DelayExecute(float delayTime)
    {
        yield return null; //这里需要延迟一下，否则WindowDll.UnhookWindowProc()会让游戏直接退出。
        WindowDll.UnhookWindowProc();
        QuitApplication();
    }
    void QuitApplication()
    {
        ScreenResolution.Save();
#if (UNITY_EDITOR)

        UnityEditor.EditorApplication.isPlaying = false;
#else

        Application.Quit();
#endif

    }
    void OnBtnMaxsizeClick()
    {
        Win32Frame.ShowWindow(WStyle.MAXSIZE, 0, 0, 0, 0, false);
    }
    void OnBtnMinisizeClick()
    {
        Win32Frame.ShowWindow(WStyle.MINISIZE, 0, 0, 0, 0, false);
    }
    void OnBtnNormalClick()
    {
        Win32Frame.ShowWindow(WStyle.NORMAL, 0, 0, 0, 0, false);
    }

    void OnWindowModeChangeNotify(WStyle ws)
    {
        if (ws == WStyle.MAXSIZE)
        {
            this._btnMaxSize.gameObject.SetActive(false);
            this._btnNormal.gameObject.SetActive(true);
        }
        else if (ws == WStyle.NORMAL)
        {
            this._btnMaxSize.gameObject.SetActive(true);
            this._btnNormal.gameObject.SetActive(false);
        }
    }

    void OnWindowSizeChangeNotify()
    {

    }
}
