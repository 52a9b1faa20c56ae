/*
 * An equipment cell that also drives the download of its lab object. InitState reads the zip's
 * currentState and shows one of three faces: a download button for ServerDown, an update button
 * for Update, or the icon with a drag handle for Normal. Either button starts LoadLabObj, whose
 * progress callback fills the progress image. At completion it reads the object's description file
 * and hands the cell to downloadFnishedAction with a continuation that switches it to Normal.
 * Counts work as in the list cell, but reaching zero also removes the equipment template instance
 * by GUID. Name and classification come from the drug data when the zip is a drug.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using VLabObjDownLoad;

using Graphic = UnityEngine.UI.Graphic;

namespace RalvoRo
{
    public class LabEquipmentNewUIItem : MonoBehaviour, IPointerClickHandler
    {
        private Text _nameTxt;

        private Button _btn;

        private Text _maxNum;

        private Image _numImage;

        [HideInInspector]
        public string _guid;

        private int _labObjType;

        /// <summary>
        /// The owner gets this cell and a continuation; the UI switches to the downloaded face only
        /// when the owner invokes that continuation, which runs DownLoadFinish.
        /// </summary>
        public System.Action<LabEquipmentNewUIItem, System.Action> downloadFnishedAction;

        private bool _isNotLimit;

        private int _count;

        /// <summary>
        /// Filled by SetClassifyType and read through ClassifyType.
        /// </summary>
        private string classifyType;


        [SerializeField]
        private Image downloadprogress;

        /// <summary>
        /// 图片
        /// </summary>
        [SerializeField]
        private Image _itemImage;

        public string ClassifyType { get { return classifyType; } }

        /// <summary>
        /// 当前labObzip
        /// </summary>
        public LocalLabObjZip CurrentLabObjZip;

        [HideInInspector]
        public LabDownState CurrentState;

        [SerializeField]
        private GameObject DownLoadAnimation;

        [SerializeField]
        private Button DownGroup;

        [SerializeField]
        private Button UpdateGroup;

        [SerializeField]
        private Image equipmentPic;

        private LabObjShowNameControl nameControl;

        private void Awake()
        {
            _nameTxt = transform.Find("Name").GetComponent<Text>();
            _btn = transform.Find("BgImg/Button").GetComponent<Button>();
            _btn.onClick.AddListener(OnBtnClick);
            _maxNum = transform.Find("BgImg/NumImg/MaxNum").GetComponent<Text>();
            _numImage = transform.Find("BgImg/NumImg").GetComponent<Image>();
            // The name text ignores raycasts until SetName gives a long name a hint control.
            _nameTxt.raycastTarget = false;
        }

        public void InitState(EquipTemplateInstance equipment, LocalLabObjZip labObjZip, bool isAllEquipPanel)
        {
            // A null equipment leaves count, guid and type as they were and skips the count
            // display, but labObjZip is read unconditionally.
            if (equipment != null)
            {
                _count = equipment.NumCount;
                _isNotLimit = equipment.IsNotLimit;
                _guid = equipment.GUID;
                _labObjType = equipment.LabObjectType;
            }
            CurrentLabObjZip = labObjZip;
            CurrentState = labObjZip.currentState;
            // A state outside these three leaves the cell's faces unchanged.
            switch (CurrentState)
            {
                case LabDownState.ServerDown:
                    SetDownData(labObjZip);
                    break;
                case LabDownState.Update:
                    SetUpdateData(labObjZip);
                    break;
                case LabDownState.Normal:
                    SetAreadyDownLoadData(labObjZip, isAllEquipPanel);
                    break;
            }

            if (equipment != null)
            {
                InitMaxNum();
                UpdateMaxNum(0);
            }

        }

        private void StartDownLoad()
        {
            //开始下载动画
            StartDownloadingAnimation();
            // The fill is reset before the request so an earlier download's progress is not shown.
            downloadprogress.fillAmount = 0;
            DownLoadManager.Instance.downLoadLab.LoadLabObj(CurrentLabObjZip, OnElementLoaded);
        }

         void StartDownloadingAnimation()
        {
            // The activeSelf check makes only the first of repeated progress calls swap the faces.
            if (!DownLoadAnimation.activeSelf)
            {
                DownLoadAnimation.SetActive(true);
                _itemImage.enabled = false;
                DownGroup.gameObject.SetActive(false);
                UpdateGroup.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 器材下载回调
        /// </summary>
        /// <param name="labObjDownLoad"></param>
        /// <param name="progress"></param>
        private void OnElementLoaded(LabObjDownLoad labObjDownLoad, float progress)
        {
            LabObjZip labObjZip = labObjDownLoad.currentlabObj;
            // Progress for any other object is ignored; only the zip whose ID matches this cell's
            // linked zip is handled.
            if (CurrentLabObjZip.linkObjZip.ID == labObjZip.ID)
            {
                if (progress >= 1)
                {
                    // The description is read from a folder under ConstantData.LabObjDownLoadPath
                    // named by the object name plus LabConstants.PublishStandalone, from a file
                    // named by the object name with ".ndlab", and its JSON is copied onto
                    // labObjZip.
                    string filePath = ConstantData.LabObjDownLoadPath + "/" + labObjZip.Name + LabConstants.PublishStandalone + "/" + labObjZip.Name + ".ndlab";
                    LitJson.JsonData jsontext = LabObjDownLoad.GetObjDescribeData(filePath);
                    JsonDataConveter.ToObjFromJson(jsontext, labObjZip);
                    // With no subscriber, DownLoadFinish never runs and the cell keeps showing the
                    // download animation.
                    if (downloadFnishedAction != null)
                    {
                        downloadFnishedAction(this, () =>
                        {
                            DownLoadFinish(labObjZip);
                        });
                    }
                    // Runs at completion whether or not the owner has yet invoked the
                    // continuation.
                    EleLoader.AddElementAgent(labObjZip.Name);
                }
                else
                {
                    // Partial progress only updates the fill, since the guard inside swaps faces
                    // just once.
                    StartDownloadingAnimation();
                    downloadprogress.fillAmount = progress;
                }
            }
        }

        /// <summary>
        /// 下载完成的UI设置
        /// </summary>
        /// <param name="labObjZip"></param>
        private void DownLoadFinish(LabObjZip labObjZip)
        {
            DownGroup.gameObject.SetActive(false);
            UpdateGroup.gameObject.SetActive(false);
            // Marking both the shared zip and the cell Normal makes a later InitState with this
            // zip show the downloaded face.
            CurrentLabObjZip.linkObjZip = labObjZip;
            CurrentLabObjZip.currentState = CurrentState = LabDownState.Normal;
            AppData.LabObjUnitManager.AddObjUnit(labObjZip.ToLabObjUnit());
            SetIcon();
            _itemImage.enabled = true;
            downloadprogress.fillAmount = 0;
            DownLoadAnimation.SetActive(false);
            // After a download, the drag handle is always set up with isAllEquipPanel true.
            AddDragHandle(CurrentLabObjZip, true);
        }

        /// <summary>
        /// 设置服务器下载数据
        /// </summary>
        private void SetDownData(LocalLabObjZip objzip)
        {
            _itemImage.gameObject.SetActive(false);
            UpdateGroup.gameObject.SetActive(false);
            DownGroup.gameObject.SetActive(true);
            // The listener of an earlier call is replaced, so one click starts one download.
            DownGroup.onClick.RemoveListener(StartDownLoad);
            DownGroup.onClick.AddListener(StartDownLoad);
            // The type later given to the intro window becomes the linked zip's ID, replacing any
            // LabObjectType set from the equipment.
            _labObjType = objzip.linkObjZip.ID;
            SetClassifyType(objzip.linkObjZip.classsificate, objzip);
            SetName(objzip.linkObjZip.LabObjName);
            // Cells waiting for download or update can't be dragged; the handle is fetched or
            // added and then destroyed, so none remains from the end of the frame.
            RemoveDragHandle();
        }

        /// <summary>
        /// 设置更新数据
        /// </summary>
        /// <param name="objzip"></param>
        private void SetUpdateData(LocalLabObjZip objzip)
        {
            _itemImage.gameObject.SetActive(false);
            DownGroup.gameObject.SetActive(false);
            UpdateGroup.gameObject.SetActive(true);
            // Same as the download group.
            UpdateGroup.onClick.RemoveListener(StartDownLoad);
            UpdateGroup.onClick.AddListener(StartDownLoad);
            _labObjType = objzip.linkObjZip.ID;
            SetClassifyType(objzip.linkObjZip.classsificate, objzip);
            SetName(objzip.linkObjZip.LabObjName);
            RemoveDragHandle();
        }

        /// <summary>
        /// 加载已经下载成功的显示
        /// </summary>
        /// <param name="objzip"></param>
        private void SetAreadyDownLoadData(LocalLabObjZip objzip, bool isAllEquipPanel)
        {
            SetIcon();
            _itemImage.enabled = true;
            _labObjType = objzip.linkObjZip.ID;
            SetClassifyType(objzip.linkObjZip.classsificate, objzip);
            SetName(objzip.linkObjZip.LabObjName);
            AddDragHandle(objzip, isAllEquipPanel);
        }


        public void SetClassifyType(string type, LocalLabObjZip objzip = null)
        {
            // Non-drug Chemistry objects use their SubClassify and other subjects use the type as
            // given; drugs map UsedSubject through classifyDict, leaving classifyType unchanged
            // when UsedSubject is null.
            if (!objzip.isDrug)
            {
                if (type == "Chemistry")
                {
                    classifyType = objzip.linkObjZip.SubClassify; ;
                }
                else
                {
                    classifyType = type;
                }
            }
            else
            {
                if (objzip.drugData.UsedSubject != null)
                    classifyType = DrugDataControl.Instance.classifyDict[objzip.drugData.UsedSubject];

            }
        }

        private void AddDragHandle(LocalLabObjZip labObjZip, bool isAllEquipPanel)
        {
            // Passes the cell's guid, the zip and the panel flag to the EquipmentDragHandle on
            // this object.
            gameObject.GetOrAddComponent<EquipmentDragHandle>().SetData(_guid, labObjZip, isAllEquipPanel);
        }

        private void RemoveDragHandle()
        {
            var downloadEquipDragHandle = gameObject.GetOrAddComponent<EquipmentDragHandle>();
            if (null != downloadEquipDragHandle)
            {
                Destroy(downloadEquipDragHandle);
            }
        }

        private void SetName(string name)
        {
            // For drugs the drug name replaces whatever name was passed in.
            if (CurrentLabObjZip.isDrug)
            {   
                name= CurrentLabObjZip.drugData.DrugName;
            }
            if (_nameTxt != null)
            {
                _nameTxt.text = StringHelper.CutString(name, 5);
                if (name.Length > 6)
                {
                    var nameCtl = _nameTxt.gameObject.GetOrAddComponent<LabObjShowNameControl>();
                    // Only long names turn raycasts on, so the hint control can receive the
                    // pointer.
                    _nameTxt.raycastTarget = true;
                    if (nameCtl)
                    {
                        nameCtl.strLength = 6;
                        nameCtl.acturalName = name;
                        nameCtl.offset = Vector2.one;
                    }
                }
            }
        }

        private void SetIcon()
        {
            if (_itemImage != null)
            {
                _itemImage.gameObject.SetActive(true);
                // Drugs load their image by DrugABName and return; other objects load by the
                // linked zip's Name.
                if (CurrentLabObjZip.isDrug)
                {
                    LabFramework.UnityHelper.LoadImageByFile(_itemImage, CurrentLabObjZip.drugData.DrugABName, null);
                    return;
                }

                LabFramework.UnityHelper.LoadImageByFile(_itemImage, CurrentLabObjZip.linkObjZip.Name, null);
            }
        }

        private void OnBtnClick()
        {
            var intro = UI.VLabUIComponent.Instance.OpenWnd<RalvoRo.LabObjIntroWnd>(null);

            if (intro)
            {
                intro.SetData(_guid, _labObjType);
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


        private void InitMaxNum()
        {
            if (_isNotLimit && _maxNum != null)
            {
                _maxNum.text = "...";
                SetNumImgHide(_numImage, false);
            }
        }

        /// <summary>
        /// Works like the list cell's count, but reaching zero or below also removes this guid's
        /// template instance: a count of 1 with delta -1 hides the cell and removes it.
        /// </summary>
        public void UpdateMaxNum(int count)
        {
            if (_maxNum == null)
                return;
            if (_isNotLimit)
                return;
            _count += count;
            _maxNum.text = _count.ToString();
            gameObject.SetActive(_count > 0);
            if (_count <= 0)
            {
                Singleton<LabModelInstance>.Instance.sceneModelInstance.equipmentTemplateModelInstance.RemoveEquipTemplateInstance(_guid);
            }
            SetNumImgHide(_numImage, _count == 1 && !_isNotLimit);
        }

        public int GetCount()
        {
            return _count;
        }
        public void CloseNameItemHint()
        {
            // The control is looked up once and cached; if the name never got one, the lookup is
            // simply tried again on the next call.
            if (nameControl == null)
            {
                nameControl = _nameTxt.GetComponent<LabObjShowNameControl>();
            }
            if (nameControl != null)
            {
                nameControl.CloseTipItem();
            }
        }
    }

}
