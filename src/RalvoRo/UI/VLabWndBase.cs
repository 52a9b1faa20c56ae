using MultiLanguage;
using RalvoRo.LabFramework;
using UnityEngine;

namespace RalvoRo.UI
{
    /// <summary>
    /// A window of the player, opened through VLabUIComponent. At the first open it runs InitWnd,
    /// Setlanguage and BindEvents, then at every open OnOpen, and OnRefresh with the data given;
    /// Setlanguage runs again when the language changes. Closing runs OnClose, and OnDestoryed when
    /// the window is destroyed.
    /// </summary>
    public class VLabWndBase : MonoBehaviour
    {
        internal bool IsOpen;
        internal WndModelType ModelType;
        private bool _inited;

        internal void Open(object wndData)
        {
            if (!_inited)
            {
                _inited = true;
                InitWnd();
                Setlanguage();
                BindEvents();
                MultiLanguageManager.Instance.OnLanguageChanged += OnLanguageChanged;
            }
            if (!IsOpen)
            {
                IsOpen = true;
                OnOpen();
            }
            OnRefresh(wndData);
        }

        internal void Close(bool destroy)
        {
            IsOpen = false;
            OnClose();
            if (destroy)
            {
                MultiLanguageManager.Instance.OnLanguageChanged -= OnLanguageChanged;
                OnDestoryed();
            }
        }

        private void OnLanguageChanged(object sender, System.EventArgs e)
        {
            if (this == null)
            {
                MultiLanguageManager.Instance.OnLanguageChanged -= OnLanguageChanged;
                return;
            }
            Setlanguage();
        }

        protected virtual void InitWnd()
        {
        }

        protected virtual void BindEvents()
        {
        }

        protected virtual void Setlanguage()
        {
        }

        protected virtual void OnOpen()
        {
        }

        protected virtual void OnRefresh(object wndData)
        {
        }

        protected virtual void OnClose()
        {
        }

        protected virtual void OnDestoryed()
        {
        }

        /// <summary>
        /// Whether a screen point is on the window; its rect, unless a window knows better.
        /// </summary>
        protected virtual bool IsPointerOn(Vector3 pos)
        {
            return U3DUtil.IsPointerOnUI(pos, transform as RectTransform, LabCameraMgr.Instance.GetCamera(LabCameraType.UI).CameraObject);
        }

        public bool IsPointerOnWnd(Vector3 pos)
        {
            return IsPointerOn(pos);
        }

        public void CloseWnd()
        {
            VLabUIComponent.Instance.CloseWnd(this);
        }
    }
}
