/*
 * One tab in a row of tabs. Init labels the button and caches its plain sprite and sprite state,
 * and a click reports the tab's index through BtnClick. SetBtnHighlight switches between the
 * cached look and the selected sprite.
 */
using RalvoRo;
using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo
{
    public class LabExpandLabelItem : MonoBehaviour
    {
        [SerializeField] Button _btn;
        [SerializeField] Image _line;
        [SerializeField] Sprite _selectedSprite;
        Sprite _normalSprite;
        Image _btnImg;
        SpriteState _normalSpriteState;
        public System.Action<int> BtnClick;
        int _index;

        public void Init(int index, string name)
        {
            _index = index;
            _btn.GetComponentInChildren<Text>().text = name;
            // Clearing all listeners keeps a single click handler when Init runs again on the same
            // tab.
            _btn.onClick.RemoveAllListeners();
            _btn.onClick.AddListener(ClickBtn);
            _btnImg = _btn.GetComponent<Image>();
            _normalSprite = _btnImg.sprite;
            _normalSpriteState = _btn.spriteState;
        }

        void ClickBtn()
        {
            BtnClick?.Invoke(_index);
        }

        public void SetBtnHighlight(bool lighting)
        {
            if (lighting == false)
            {
                _btnImg.sprite = _normalSprite;
                _btn.spriteState = _normalSpriteState;
                // The underline sits 5 units higher when unselected (y -50) than when selected (y
                // -55).
                _line.GetComponent<RectTransform>().anchoredPosition = new Vector2(50, -50);
            }
            else
            {
                _btnImg.sprite = _selectedSprite;
                _btn.spriteState = new SpriteState() {highlightedSprite = _selectedSprite,pressedSprite= _selectedSprite };
                _line.GetComponent<RectTransform>().anchoredPosition = new Vector2(50, -55);
            }
            // Resizes the image to the chosen sprite's own size, so the normal and selected
            // sprites may differ in size.
            _btnImg.SetNativeSize();
        }

        public void CloseLine()
        {
            _line.gameObject.SetActive(false);
        }
    }
}
