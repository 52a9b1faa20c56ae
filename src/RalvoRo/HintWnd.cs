/*
 * Shows a short hint on a background sprite chosen by hint kind, fades that background to clear
 * and closes the window when the fade ends or the button is pressed. OnRefresh reads a
 * HintWndData, sets the sprite and text, stores the fade time and calls InitData, which starts the
 * fade. CloseSelf stops the fade and asks VLabUIComponent to close the window.
 */
using DG.Tweening;
using RalvoRo.LabFramework;
using RalvoRo.UI;
using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo
{
    public class HintWnd : RalvoRo.UI.VLabWndBase
    {
        [SerializeField] Sprite warningSprite;
        [SerializeField] Sprite successSprite;
        [SerializeField] Sprite guideSprite;
        [SerializeField] Text messageText;
        [SerializeField] Image bg;
        [SerializeField] Button cancelbutton;
        /// <summary>
        /// Fade duration in seconds, copied from HintWndData.hidTime on each refresh; the default
        /// data gives 2.
        /// </summary>
        private float closeTime;
        private Tweener tween;

        void InitData()
        {
            // Removing before adding keeps a single listener when the hint is refreshed many
            // times.
            cancelbutton.onClick.RemoveListener(OnBtnClick);
            cancelbutton.onClick.AddListener(OnBtnClick);
            // The tween runs from the current colour to clear, so CloseSelf restores white first,
            // otherwise the next hint would start already faded. A new hint's fade replaces the
            // running one, whose end would otherwise close the new hint early.
            tween.Kill();
            tween=bg.DOColor(Color.clear, closeTime);
            // With independent update set, the fade ignores Time.timeScale, so the hint still
            // closes while time is scaled to zero.
            tween.SetUpdate(true);
            tween.SetEase(Ease.Linear);
            tween.onComplete = () => { CloseSelf(); };
        }

        void OnBtnClick()
        {
            CloseSelf();
        }

        void CloseSelf()
        {
            tween.Kill();
            bg.color = Color.white;
            VLabUIComponent.Instance.CloseWnd<HintWnd>();
        }

        protected override void OnRefresh(object wndData)
        {
            base.OnRefresh(wndData);
            if (wndData == null) { return; }
            HintWndData data = wndData as HintWndData;
            if (data == null) { return; }
            switch (data.hitType)
            {
                case HitType.Guide:
                    bg.sprite = guideSprite;
                    break;
                case HitType.Success:
                    bg.sprite = successSprite;
                    break;
                case HitType.Warning:
                    bg.sprite = warningSprite;

                    break;
                // An unknown hint kind returns before the fade starts, so that hint stays until
                // the button is pressed.
                default:
                    return;
            }
            // A null or empty message leaves the earlier text in place. A longer message is cut to
            // its first 20 characters, so a 25-character message shows characters 0 to 19.
            if (!string.IsNullOrEmpty(data.hitMessage))
            {
                if (data.hitMessage.Length > 20)
                {
                    messageText.text = data.hitMessage.Substring(0, 20);
                }
                else
                {
                    messageText.text = data.hitMessage;
                }
            }
            closeTime = data.hidTime;
            InitData();
        }

        protected override bool IsPointerOn(Vector3 pos)
        {
            bool res = U3DUtil.IsPointerOnUI(pos, transform as RectTransform, LabCameraMgr.Instance.GetCamera(LabCameraType.windows).CameraObject);
            return res;
        }


    }

    public class HintWndData
    {
        private HitType _hitType;
        public HitType hitType => _hitType;

        private string _hitMessage;
        public string hitMessage => _hitMessage;
        private float _hideTime;

        public float hidTime => _hideTime;

        /// <summary>
        /// time defaults to 2, which HintWnd uses as the fade duration in seconds.
        /// </summary>
        public HintWndData(HitType ht, string message, float time = 2f)
        {
            this._hitType = ht;
            this._hitMessage = message;
            this._hideTime = time;
        }
    }
}
