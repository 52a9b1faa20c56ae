/*
 * Shows one lab equipment entry in a list. Awake caches the icon image and the name text from
 * fixed child paths. SetData then fills them from a LabUIEquipment and keeps its Id and
 * labObjType. Those two values are what OnBtnClick later passes to the intro window, so SetData
 * must run before a click. Long names are shortened on screen and get a hover component that holds
 * the full name.
 */
using RalvoRo.LabFramework;
using RalvoRo.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace RalvoRo
{
    public class EquipmentListItem : MonoBehaviour
    {
        private Image _itemImage; //器材图标
        private Text _nameTxt;

        public string _key;  //器材名称
        private int _labObjType;//LabObjClass的MainType或SubType
        void Awake()
        {
            // transform.Find returns null for a missing child, and GetComponent would then be
            // called on null, so both "BgImg/ElmImg" and "Name" must exist under this object.
            _itemImage = transform.Find("BgImg/ElmImg").GetComponent<Image>();
            _nameTxt = transform.Find("Name").GetComponent<Text>();
        }

        public void SetData(LabUIEquipment equipment)
        {
            if (_itemImage != null)
            {
                _itemImage.LoadImageByFile(equipment.Icon);
            }

            _key = equipment.Id;
            _labObjType = equipment.labObjType;

            SetName(equipment.Name);
            AddDragHandle();
        }

        void AddDragHandle()
        {
        }

        void SetName(string name)
        {
            if (_nameTxt != null)
            {
                // The text shows CutString(name, 5). The full-name hover component is added only
                // when the name is longer than 6 characters: a 7-character name gets it and a
                // 6-character one does not.
                _nameTxt.text = StringHelper.CutString(name, 5); ;
                //鼠标提示名字
                if (name.Length > 6)
                {
                    var showComp = _nameTxt.gameObject.GetOrAddComponent<LabObjShowNameControl>();
                    if (showComp)
                    {
                        showComp.strLength = 6;
                        showComp.acturalName = name;
                        showComp.offset = Vector2.one;
                    }
                }
            }
        }
        /// <summary>
        /// 显示实验器材简介
        /// </summary>
        void OnBtnClick()
        {
            var wnd = SingletonBehaviour<VLabUIComponent>.Instance.OpenWnd<LabObjIntroWnd>();

            if (wnd)
            {
                wnd.SetData(_key, _labObjType);
                UIUtil.SetScale(wnd.transform);
                // SetAsLastSibling moves the window to the end of its parent's children, which
                // Unity UI draws on top.
                wnd.transform.SetAsLastSibling();
            }
        }

        /// <summary>
        /// 隐藏已引用实验元件的数量标记
        /// </summary>
        /// <param name="img">数量标记</param>
        /// <param name="isHide">是否隐藏</param>
        void SetNumImgHide(Image img, bool isHide)
        {
            if (img != null)
            {
                img.gameObject.SetActive(!isHide);
            }
        }
        public void OnPointerClick(PointerEventData eventData)
        {
            SingletonBehaviour<VLabUIComponent>.Instance.CloseWnd<LabObjShowNameItem>();
        }
    }
}
