/*
 * An equipment list cell that finds its child widgets by path in Awake and opens the intro window
 * for its item on a click. It shows the icon, shortened name and remaining count of a
 * LabUIEquipment. The count lives in _count and changes only through deltas passed to
 * UpdateMaxNum. That method hides the whole cell at zero or below and hides the number badge when
 * exactly one remains. Unlimited items show "..." and ignore count updates. LabUIEquipment is the
 * plain record that SetData and SetDataNoNum read.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace RalvoRo
{
    public class LabEquipmentListItem : MonoBehaviour
    {
        private Image _itemImage;

        private Image _numImage;

        private Text _nameTxt;

        private Text _maxNum;

        private Button _btn;

        /// <summary>
        /// Equipment Id, handed to the intro window on a click.
        /// </summary>
        public string _key;

        private int _labObjType;

        private bool _isNotLimit;

        private int _count;

        private void Awake()
        {
            _itemImage = transform.Find("BgImg/ElmImg").GetComponent<Image>();
            _numImage = transform.Find("BgImg/NumImg").GetComponent<Image>();
            _nameTxt = transform.Find("Name").GetComponent<Text>();
            _maxNum = transform.Find("BgImg/NumImg/MaxNum").GetComponent<Text>();
            _btn = transform.Find("BgImg/Button").GetComponent<Button>();
            if (_btn != null)
            {
                _btn.onClick.RemoveAllListeners();
                _btn.onClick.AddListener(OnBtnClick);
            }
        }

        public void SetData(LabUIEquipment equipment)
        {
            if (_itemImage != null)
                LabFramework.UnityHelper.LoadImageByFile(_itemImage, equipment.Icon, null);

            _key = equipment.Id;
            _isNotLimit = equipment.isNotLimit;
            _count = equipment.count;
            _labObjType = equipment.labObjType;
            SetName(equipment.Name);

            InitMaxNum();
            // A zero delta adds nothing and just paints the current count, cell visibility and
            // badge.
            UpdateMaxNum(0);
            AddDragHandle();
        }

        private void AddDragHandle()
        {
        }

        private void InitMaxNum()
        {
            // Unlimited items keep the badge shown with "...", since UpdateMaxNum returns early
            // for them and never touches it again.
            if (_isNotLimit && _maxNum != null)
            {
                _maxNum.text = "...";
                SetNumImgHide(_numImage, false);
            }
        }

        private void SetName(string name)
        {
            if (_nameTxt != null)
            {
                _nameTxt.text = StringHelper.CutString(name, 5);
                // Names longer than six characters also get a LabObjShowNameControl that carries
                // the full name beside the shortened text.
                if (name.Length > 6)
                {
                    var nameCtl = _nameTxt.gameObject.GetOrAddComponent<LabObjShowNameControl>();
                    if (nameCtl)
                    {
                        nameCtl.strLength = 6;
                        nameCtl.acturalName = name;
                        nameCtl.offset = Vector2.one;
                    }
                }
            }
        }

        public void UpdateMaxNum(int count)
        {
            if (_maxNum == null)
                return;
            if (_isNotLimit)
                return;
            // Deltas accumulate: with _count 3, UpdateMaxNum(-1) shows 2 and hides the badge only
            // at 1; a later -2 reaches 0 and deactivates the cell.
            _count += count;
            _maxNum.text = _count.ToString();
            gameObject.SetActive(_count > 0);

            SetNumImgHide(_numImage, _count == 1 && !_isNotLimit);

        }

        private void OnBtnClick()
        {
            // The window is opened, filled with this item's key and type, scaled and moved to the
            // front of its siblings.
            var intro = UI.VLabUIComponent.Instance.OpenWnd<RalvoRo.LabObjIntroWnd>(null);

            if (intro)
            {
                intro.SetData(_key, _labObjType);
                UIUtil.SetScale(intro.transform);
                intro.transform.SetAsLastSibling();
            }
        }

        private void SetNumImgHide(Image img, bool isHide)
        {
            if (img != null)
            {
                img.gameObject.SetActive(!isHide);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
          UI.VLabUIComponent.Instance.CloseWnd<LabObjShowNameItem>();
        }

        /// <summary>
        /// Same as SetData, except the item is forced to unlimited, so it shows "..." and its count
        /// is never changed or displayed.
        /// </summary>
        public void SetDataNoNum(RalvoRo.LabUIEquipment equipment)
        {
            if (_itemImage != null)
                LabFramework.UnityHelper.LoadImageByFile(_itemImage, equipment.Icon, null);

            _key = equipment.Id;
            _isNotLimit = true;
            _count = equipment.count;
            _labObjType = equipment.labObjType;
            SetName(equipment.Name);

            InitMaxNum();
            UpdateMaxNum(0);
            AddDragHandle();
        }
    }

    public class LabUIEquipment
    {
        public string Id;

        public int labObjType;

        public int count;

        public bool isNotLimit;

        public string Icon;

        public string Name;
    }
}
