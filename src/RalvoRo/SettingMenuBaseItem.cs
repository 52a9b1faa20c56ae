using RalvoRo.LabFramework;
using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo
{
    /// <summary>
    /// A row of the options popup, of a discipline panel or of the help: its name (or the text of
    /// that text id), its icon from the MenuSettingUI art and its background; a settings row ties
    /// its control to a setting by tag.
    /// </summary>
    public class SettingMenuBaseItem : MonoBehaviour
    {
        [SerializeField]
        private Text _name;
        [SerializeField]
        private Image _icon;
        [SerializeField]
        private Image _bg;
        [SerializeField]
        private BtnToggleNode _node;

        private string _resource;

        public void InitItem(string name, string resource)
        {
            _name.text = MultiLanguage.MultiLanguageManager.Instance.GetStringByID(name);
            _resource = resource;
            if (_icon != null)
            {
                _icon.sprite = UnityHelper.LoadUISprite(resource, "MenuSettingUI");
            }
        }

        public void InitTag(int tag)
        {
            if (_node != null)
            {
                _node.BindEvent(tag, _resource);
            }
        }

        public void SetSprite(Sprite sprite)
        {
            _bg.sprite = sprite;
        }

        public void SetImgNativeSize()
        {
            _icon.SetNativeSize();
        }
    }
}
