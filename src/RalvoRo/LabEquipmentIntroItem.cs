/*
 * An equipment card that shows the image, name and count of a LabEquipment, looked up through its
 * object type, and reports that type through ItemClick on a click. SetData adds an ImgItemControl
 * to the BgImg child and keeps it and the button disabled. A coroutine turns them on one frame
 * later. Each later enable re-arms them after a frame in the same way, and a disable turns both
 * off at once.
 */
using LabFramework;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

using Graphic = UnityEngine.UI.Graphic;

namespace RalvoRo
{
    public   class LabEquipmentIntroItem : MonoBehaviour
    {
        public Image itemImage;

        public Text nameTxt;

        public Text maxNum;

        public Button btn;

        private int _labObjType;

        public UnityEngine.Events.UnityAction<int> ItemClick;

        private ImgItemControl _imgControl;

        public void SetData(LabEquipment labEquipment)
        {

            _labObjType = labEquipment.labObjType;
            LabObjUnit objUnit = AppData.LabObjUnitManager.FindObjUnit(_labObjType);
            if (btn != null)
            {
                btn.onClick.RemoveAllListeners();
                btn.onClick.AddListener(OnBtnClick);
            }
            if (objUnit != null)
            {
                if (itemImage != null)
                    LabFramework.UnityHelper.LoadImageByFile(itemImage, objUnit.ResourceName, null);

                if (nameTxt != null)
                    nameTxt.text = objUnit.Name;

                if (maxNum != null)
                    maxNum.text = labEquipment.isNotLimit ? "..." : labEquipment.count.ToString();
            }

            // Every SetData call adds another ImgItemControl to BgImg; _imgControl holds only the
            // newest.
            _imgControl = transform.Find("BgImg").gameObject.AddComponent<ImgItemControl>();
            _imgControl.SetImg(transform.Find("BgImg/NumImg").gameObject.GetComponent<Image>());
            _imgControl.enabled = false;
            btn.enabled = false;
            StartCoroutine(SetBtnActive());
        }

        IEnumerator SetBtnActive(){

            // Yielding a plain value in a Unity coroutine waits one frame, so clicks are accepted
            // only from the next frame.
            yield return 1;
            _imgControl.enabled = true;
            btn.enabled = true;
        }

        /// <summary>
        /// Re-enabling the card disables nothing but starts the same one-frame delay before
        /// controls turn on.
        /// </summary>
        private void OnEnable()
        {
            StartCoroutine(SetBtnActive());
        }

        private void OnDisable()
        {
            _imgControl.enabled = false;
            btn.enabled = false;
        }

        private void OnBtnClick()
        {
            if (ItemClick != null)
            {
                ItemClick(_labObjType);
            }
        }
    }
}
