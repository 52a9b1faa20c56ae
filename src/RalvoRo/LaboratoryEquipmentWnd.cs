/*
 * Builds the lab-equipment window, which has two tabs. The "current" tab lists the equipment
 * templates the open experiment uses. The "all" tab lists every downloadable equipment package,
 * filtered by subject toggles or by a keyword search. On Start the current tab is filled from the
 * scene model and the online package list is requested; its callback re-checks the current tiles,
 * then starts a coroutine that builds the all-tab tiles in pinyin order, yielding between batches.
 * A package's state (missing, outdated, ready) comes from comparing its local .ndlab description
 * file with the online entry. When a tile's download finishes, a linked instrument or linked
 * sub-equipment is fetched before the tile's completion callback runs.
 */
using System.Collections.Generic;
using VLabObjDownLoad;
using RalvoRo.UI;
using RalvoRo.LabFramework;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Linq;
using LitJson;
using static RalvoRo.VLabEquipmentData;
using System.IO;
using LabModel_2_0_0;
using MultiLanguage;

namespace RalvoRo
{
    /// <summary>
    /// Besides the window behaviour from VLabWndBase, it tracks pointer enter and exit so other
    /// code can read IsPointerIn.
    /// </summary>
    public class LaboratoryEquipmentWnd : VLabWndBase, IPointerEnterHandler,IPointerExitHandler
    {
        [SerializeField]
        private Toggle currentToggle;
        [SerializeField]
        private Toggle allToggle;
        [SerializeField]
        private Button cancelButton;

        [SerializeField]
        private GameObject currentPanel;
        [SerializeField]
        private GameObject allPanel;

        public RightToolBarWnd rightToolBarWnd;

        //搜索区
        [SerializeField]
        private Transform searchpanel;
        [SerializeField]
        private InputText searchinputfield;
        [SerializeField]
        private Button searchclearButton;
        [SerializeField]
        private Button searchButton;
        //materials
        [SerializeField]
        private GameObject claffifybuttonitemPerfab;
        [SerializeField]
        private Transform claffifyPanel;
        /// <summary>
        /// All-tab tiles. The list is created in Awake, so search and filter calls made before the
        /// online list arrives iterate an empty list instead of null.
        /// </summary>
        List<LabEquipmentNewUIItem> allEquipment ;

        /// <summary>
        /// Holds two kinds of keys in one dictionary: subject IDs ("0" maps to "Circuit") and
        /// subject names (mapped to localized labels). GetSubjectName uses the first kind; toggle
        /// labels use the second.
        /// </summary>
        Dictionary<string, string> classifyDict;

        //全部器材区
        [SerializeField]
        private Transform listPanel;
        [SerializeField]
        private GameObject equipmentitemPerfab;
        [SerializeField]
        private Transform allequipmentcontentPanel;
        [SerializeField]
        private Scrollbar verscrollbar;
        //所需器材区
        List<ToggleExtendWithSelected> toggles;
        [SerializeField]
        private GameObject searchnullpanel;

        [SerializeField]
        private Button backbutton;

        //当前连接方式区域
        [SerializeField]
        private Transform currentconnentcontent;

        //当前器材区域
        [SerializeField]
        private Transform currentequipmentcontent;

        [SerializeField]
        private GameObject currentconnecttitle;
        [SerializeField]
        private GameObject currentequipmenttitle;
        /// <summary>
        /// Last height computed by ReSetScrollContentPos from the grid cell size and the row count.
        /// </summary>
        float _curPanelHeight = 0;

        /// <summary>
        /// All-tab packages keyed by package ID, excluding "SubEquipment" packages; cleared and
        /// refilled on each CreateAllEquipments run. CoverToLabObjZip looks here first.
        /// </summary>
        Dictionary<int, LocalLabObjZip> locallabObjZipls = new Dictionary<int, LocalLabObjZip>();
        /// <summary>
        /// "SubEquipment" packages keyed by ID; they never get a tile and are only downloaded when
        /// a master's Slaves list names them.
        /// </summary>
        Dictionary<int, LocalLabObjZip> subEquipDict = new Dictionary<int, LocalLabObjZip>();
        /// <summary>
        /// For each master package ID, the slave IDs whose download has not yet completed; the
        /// master's onFinished runs when its list empties.
        /// </summary>
        Dictionary<int, List<int>> downloadingSlaves = new Dictionary<int, List<int>>();
        /// <summary>
        /// Online package list keyed by ID; on duplicate IDs the first entry is kept (see
        /// InitEquipmentPanel).
        /// </summary>
        Dictionary<int, LabObjZip> onlineEquipmentInfo = new Dictionary<int, LabObjZip>();
        /// <summary>
        /// Package IDs of the current-tab tiles; CreateAllEquipments uses them as a fallback source
        /// of subjects.
        /// </summary>
        List<int> currentClassify = new List<int>();
        /// <summary>
        /// Current-tab tiles, matched to template instances by _guid.
        /// </summary>
        List<LabEquipmentNewUIItem> curLabEquipmentsItemList = new List<LabEquipmentNewUIItem>();
         /// <summary>
         /// Label references cached in InitWnd and rewritten by Setlanguage.
         /// </summary>
         Text titleTxt;
         Text curEquipTxt;
         Text allEquipTxt;
         Text inputPlaceHolderTxt;
        /// <summary>
        /// Returns null for an unknown ID, including any call made before InitEquipmentPanel has
        /// filled onlineEquipmentInfo.
        /// </summary>
        public LabObjZip GetLabObjZip(int equipId)
        {
            if (onlineEquipmentInfo.ContainsKey(equipId))
            {
                return onlineEquipmentInfo[equipId];
            }

            return null;
        }
        /// <summary>
        /// A non-numeric string gives null; "12" parses to 12 and is looked up like the int
        /// overload.
        /// </summary>
        public LabObjZip GetLabObjZip(string equipId)
        {
            int id = 0;
            if (!int.TryParse(equipId, out id))
            {
                return null;
            }

            return GetLabObjZip(id);
        }

        /// <summary>
        /// Caches the title, tab and placeholder Text components by child name, then builds
        /// classifyDict, which GetSubjectName and the subject toggles read.
        /// </summary>
        protected override void InitWnd()
        {
            titleTxt = cancelButton.transform.parent.Find("Title").GetComponent<Text>();
            curEquipTxt = currentToggle.transform.Find("Label").GetComponent<Text>();
            allEquipTxt = allToggle.transform.Find("Label").GetComponent<Text>();
            inputPlaceHolderTxt = searchinputfield.transform.Find("Placeholder").GetComponent<Text>();
            InitClassifyDict();
        }

        /// <summary>
        /// Dereferences the Text fields cached in InitWnd, so it relies on InitWnd having run.
        /// </summary>
        protected override void Setlanguage()
        {
            titleTxt.text = MultiLanguageManager.Instance.GetStringByID("Multi_ShiYanQiCai");
            curEquipTxt.text = MultiLanguageManager.Instance.GetStringByID("Multi_DangQianShiYan");
            allEquipTxt.text = MultiLanguageManager.Instance.GetStringByID("Multi_SuoYouQiCai");
            inputPlaceHolderTxt.text = MultiLanguageManager.Instance.GetStringByID("Multi_QingShuRuQiCaiMingCheng");
        }

        /// <summary>
        /// Only IDs 0, 1, 2, 5, 6, 7 and 8 are mapped, so GetSubjectName drops any other ID. The
        /// localized labels are read once, here.
        /// </summary>
        private void InitClassifyDict()
        {
            classifyDict = new Dictionary<string, string>();
            classifyDict.Add("0", "Circuit");
            classifyDict.Add("1", "Optics");
            classifyDict.Add("2", "Magnetism");
            classifyDict.Add("5", "Physics");
            classifyDict.Add("6", "Acoustics");
            classifyDict.Add("7", "Thermology");
            classifyDict.Add("8", "Chemistry");

            classifyDict.Add("Circuit", MultiLanguageManager.Instance.GetStringByID("Multi_DianXue"));
            classifyDict.Add("Optics", MultiLanguageManager.Instance.GetStringByID("Multi_GuangXue"));
            classifyDict.Add("Magnetism", MultiLanguageManager.Instance.GetStringByID("Multi_CiXue"));
            classifyDict.Add("Physics", MultiLanguageManager.Instance.GetStringByID("Multi_LiXue"));
            classifyDict.Add("Acoustics", MultiLanguageManager.Instance.GetStringByID("Multi_ShengXue"));
            classifyDict.Add("Thermology", MultiLanguageManager.Instance.GetStringByID("Multi_ReXue"));
            classifyDict.Add("Chemistry", MultiLanguageManager.Instance.GetStringByID("Multi_HuaXue"));
        }

        void Awake()
        {
            allEquipment = new List<LabEquipmentNewUIItem>();
        }

        /// <summary>
        /// The current tab is built from the scene model before the online list is known, so
        /// CoverToLabObjZip can only use local data for now; InitEquipmentPanel later refreshes
        /// those tiles with online versions.
        /// </summary>
        void Start()
        {
            InitGlobalPanel();
            InitSearchPanel();
            AddEquipmentToCurrentPanel();
            GetOnlineEquipmentInfos();
            backbutton.onClick.AddListener(HideSearchNullPanel);
            // An experiment with no equipment templates gets no window: it closes right after
            // setup.
            if (Singleton<LabModelInstance>.Instance.sceneModelInstance.equipmentTemplateModelInstance.dicEquipTemplateInstance.Count <= 0)
            {
                CloseSelf();
            }
        }

        #region 全局区域

        /// <summary>
        /// Both tab toggles are wired to panel switches; cancel closes the window and also resets
        /// the right toolbar's equipment toggle.
        /// </summary>
        void InitGlobalPanel()
        {
            cancelButton.onClick.AddListener(CloseSelf);

            allToggle.onValueChanged.AddListener(SwitchAllPanel);
            currentToggle.onValueChanged.AddListener(SwitchCurrentPanel);
        }

        /// <summary>
        /// Hides the window through the UI component and un-toggles the right toolbar button so the
        /// two stay in step.
        /// </summary>
        void CloseSelf()
        {
            SingletonBehaviour<VLabUIComponent>.Instance.ShowWnd<LaboratoryEquipmentWnd>(false);
            //更新右侧栏按钮状态
            if (rightToolBarWnd != null)
            {
                rightToolBarWnd.CloseTog(RightPanelTogType.EquipTogType);
            }
        }

        /// <summary>
        /// Each handler always leaves exactly one of the two panels active, so the panels stay
        /// consistent whichever toggle reports the change.
        /// </summary>
        void SwitchAllPanel(bool isallpanelOn)
        {
            if (isallpanelOn)
            {
                allPanel.SetActive(true);
                currentPanel.SetActive(false);
            }
            else
            {
                allPanel.SetActive(false);
                currentPanel.SetActive(true);
            }
        }

        void SwitchCurrentPanel(bool iscurrentpanelOn)
        {
            if (!iscurrentpanelOn)
            {
                allPanel.SetActive(true);
                currentPanel.SetActive(false);
            }
            else
            {
                allPanel.SetActive(false);
                currentPanel.SetActive(true);
            }
        }

        #endregion

        #region 搜索区域

        void InitSearchPanel()
        {
            searchinputfield.onValueChanged.AddListener(CheckInput);
            searchclearButton.onClick.AddListener(ClearInputField);
            searchButton.onClick.AddListener(SearchEquipment);
        }

        /// <summary>
        /// An emptied field restores the full unfiltered list at once, without waiting for a
        /// search.
        /// </summary>
        void CheckInput(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                searchclearButton.gameObject.SetActive(false);
                ClearInputField();
            }
            else
            {
                searchclearButton.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Returns the all tab to its unfiltered state: hides the empty-result panel, shows the
        /// classify panel, selects the first stored toggle ("All"), shows every tile and sets the
        /// scrollbar to 1.
        /// </summary>
        void ClearInputField()
        {
            searchinputfield.text = string.Empty;
            if (searchnullpanel.activeSelf)
            {
                HideSearchNullPanel();
            }

            claffifyPanel.gameObject.SetActive(true);
            if (toggles != null && toggles.Count != 0)
            {
                toggles[0].SetToggleOn(true);
            }

            if (allEquipment == null)
                return;

            for (int i = 0; i < allEquipment.Count; i++)
            {
                allEquipment[i].gameObject.SetActive(true);
            }
            verscrollbar.value = 1f;
        }

        /// <summary>
        /// StopAllCoroutines cancels a pending DelaySearch, so only the last keyword submitted
        /// within 0.36 s is applied. The tile-building coroutine is started through
        /// Scheduler.Instance rather than this component, so this call does not stop it.
        /// </summary>
        void SearchEquipment()
        {
            if (string.IsNullOrEmpty(searchinputfield.text))
            {
                return;
            }

            StopAllCoroutines();

            StartCoroutine(DelaySearch(searchinputfield.text, 0.36f));
        }

        /// <summary>
        /// Results come from the search helper's index, which CreateEquipment fills. A package
        /// whose tile has not yet been created cannot be found.
        /// </summary>
        IEnumerator DelaySearch(string keyword, float delayTime)
        {
            yield return new WaitForSeconds(delayTime);

            HashSet<Equipment> findResult = Singleton<EquipmentsSearchHelper>.Instance.FindEquipmentsByKeyWord(keyword);

            if (findResult == null || findResult.Count == 0)
            {
                ShowSearchNullPanel();
            }
            else
            {
                searchnullpanel.SetActive(false);
                listPanel.gameObject.SetActive(true);
                claffifyPanel.gameObject.SetActive(false);

                // The HashSet is copied to an array because RefreshEquipmentsList takes an array.
                Equipment[] resultArray = new Equipment[findResult.Count];
                findResult.CopyTo(resultArray);

                RefreshEquipmentsList(resultArray);
            }
        }

        /// <summary>
        /// Hides every tile, then re-shows each tile whose package ID equals some result's Type
        /// parsed as an int. Cost is tiles × results. Type must be numeric, because int.Parse
        /// throws otherwise.
        /// </summary>
        void RefreshEquipmentsList(Equipment[] equipments)
        {
            verscrollbar.value = 1f;
            foreach (LabEquipmentNewUIItem item in allEquipment)
                item.gameObject.SetActive(false);
            for (int i = 0; i < allEquipment.Count; ++i)
            {
                foreach (Equipment tempEquip in equipments)
                {
                    if (int.Parse(tempEquip.Type) == allEquipment[i].CurrentLabObjZip.linkObjZip.ID)
                    {
                        allEquipment[i].gameObject.SetActive(true);
                        break;
                    }
                }
            }
        }

        #endregion

        #region 器材区域

        /// <summary>
        /// InitEquipmentPanel is passed as the callback and receives the online package list.
        /// </summary>
        void GetOnlineEquipmentInfos()
        {
            DownLoadManager.Instance.downLoadLab.GetLabObjDownLoad(InitEquipmentPanel);
        }

        /// <summary>
        /// 生成所有器材
        /// </summary>
        /// <returns></returns>
        IEnumerator CreateAllEquipments()
        {
            // With no online packages, nothing is built and no toggles are created.
            List<LabObjZip> equips = onlineEquipmentInfo.Values.ToList<LabObjZip>();
            if (equips == null || equips.Count == 0)
                yield break;

            // MoKuai holds '#'-separated subject IDs; "0#8" gives ["Circuit", "Chemistry"].
            List<string> subjects = GetSubjectName(Singleton<LabModelInstance>.Instance.
                settingModelInstance.MoKuai);

            // Keys come from onlineEquipmentInfo, so they are unique and Add cannot hit a
            // duplicate.
            Dictionary<int, string> equipClassifyInfo = new Dictionary<int, string>();
            for (int i = 0; i < equips.Count; ++i)
                equipClassifyInfo.Add(equips[i].ID, equips[i].classsificate);

            // GetSubjectName never returns null, so the only real case here is an empty list from
            // unmapped or absent IDs.
            if (subjects == null || subjects.Count == 0)
            {
                if (currentClassify == null)
                    yield break;

                if (currentClassify.Count == 0)
                    yield break;

                // currentClassify holds package IDs, which are looked up here to get their
                // classification. The experiment's own equipment thus decides which subjects to
                // list; a package the server does not list gives none.
                foreach(int classify in currentClassify)
                {
                    if (equipClassifyInfo.ContainsKey(classify) && !subjects.Contains(equipClassifyInfo[classify]))
                        subjects.Add(equipClassifyInfo[classify]);
                }
            }

            // Only the first ("All") toggle is stored, so toggles[0] is what ClearInputField and
            // HideSearchNullPanel select to reset the filter.
            toggles = new List<ToggleExtendWithSelected>();

            // Toggles are instantiated from i = Count down to 0. The first one is "All", then the
            // subjects follow in reverse order: ["Circuit", "Optics"] gives All, Optics, Circuit.
            if (subjects.Count > 1)
            {
                for (int i = subjects.Count; i >= 0; i--)
                {
                    ToggleExtendWithSelected toggle = Instantiate<GameObject>(claffifybuttonitemPerfab, claffifyPanel)
                        .GetComponent<ToggleExtendWithSelected>();
                    toggle.gameObject.SetActive(true);
                    toggle.ToggleChangeEvent = UpdateEquipmentList;
                    if (i == subjects.Count)
                    {
                        toggle.SetName(MultiLanguageManager.Instance.GetStringByID("Multi_QuanBu"));
                        toggle._type = "All";
                        toggle.SetToggleOn(true);
                        toggles.Add(toggle);
                    }
                    else
                    {
                        toggle._type = subjects[i];
                        toggle.SetName(classifyDict[subjects[i]]);
                    }
                }
            }
            else if (subjects[0] == "Chemistry")
            {
                CreateChemistryClassfiyToggle();
            }


            // The counter is checked after each tile package is queued. Starting at 50, the yield
            // happens on the 51st package, then it resets, so at most 51 packages are processed
            // per frame.
            int tickCount = 50;

            // 按器材拼音排序
            List<EffectEquipItem> eeiList = new List<EffectEquipItem>();
            // Cleared so a rerun does not hit duplicate keys in Add below.
            locallabObjZipls.Clear();
            foreach (LabObjZip item in equips)
            {
                // Packages without a display name are skipped entirely: they get no tile and are
                // not registered as sub-equipment.
                if (!string.IsNullOrEmpty(item.LabObjName))
                {
                    // A "SubEquipment" package matches on every subject pass, so the first match
                    // ends the passes: a package is processed, and its update started, once.
                    for (int i = 0; i < subjects.Count; i++)
                    {
                        if (item.classsificate == subjects[i] 
                            || item.classsificate == "SubEquipment")
                        {
                            #region 创建单个器材

                            // State is read from disk now, so the tile shows download, update or
                            // ready immediately.
                            LocalLabObjZip localLabObjZip = new LocalLabObjZip();
                            localLabObjZip.linkObjZip = item;
                            int equipId = localLabObjZip.linkObjZip.ID;
                            localLabObjZip.currentState = CheckLabObjectState(item);

                            // 查看当前版本
                            LabObjZip curVersionInfo = null;
                            // The description file path is "{download
                            // root}/{Name}{PublishStandalone}/{Name}.ndlab"; the same layout is
                            // used in every path built in this class.
                            string path = string.Format("{0}/{1}{2}/{3}.ndlab", ConstantData.LabObjDownLoadPath,
                                item.Name,
                                LabConstants.PublishStandalone,
                                item.Name);
                            if (File.Exists(path))
                            {
                                curVersionInfo = new LabObjZip();
                                JsonDataConveter.ToObjFromJson(VLabObjDownLoad.LabObjDownLoad.GetObjDescribeData(path),
                                    curVersionInfo);
                            }


                            // 如果是从器材(送耳机、送电极夹)
                            if (item.classsificate == "SubEquipment")
                            {
                                // A sub-equipment package that is downloaded (Normal or Update)
                                // has its unit registered from the local description. An outdated
                                // one is re-downloaded with master ID -1 and no callback, so no
                                // master waits on it.
                                subEquipDict[equipId] = localLabObjZip;
                                if (localLabObjZip.currentState == LabDownState.Normal ||
                                    localLabObjZip.currentState == LabDownState.Update)
                                {
                                    if (curVersionInfo != null)
                                    {
                                        LabObjUnit labObjUnit = curVersionInfo.ToLabObjUnit();

                                        if (labObjUnit != null)
                                        {
                                            AppData.LabObjUnitManager.AddObjUnit(labObjUnit);
                                        }
                                    }

                                    if (localLabObjZip.currentState == LabDownState.Update)
                                    {
                                        DownloadSubEquipment(-1, equipId, null);
                                    }
                                }

                            }
                            else
                            {
                                // Only non-sub-equipment packages become tiles; eeiList records
                                // their pinyin name so the tiles can be created sorted.
                                locallabObjZipls.Add(equipId, localLabObjZip);
                                eeiList.Add(new EffectEquipItem()
                                {
                                    pinYinName = EquipmentsSearchHelper.GetPinyin(localLabObjZip.linkObjZip.LabObjName),
                                    equipId = equipId
                                });

                                if (tickCount-- <= 0)
                                {
                                    tickCount = 50;
                                    yield return null;
                                }
                            }

                                #endregion
                            break;
                        }
                    }
                }
            }

            // 按器材拼音排序
            eeiList.Sort(delegate (EffectEquipItem equip1, EffectEquipItem equip2)
            {
                return equip1.pinYinName.CompareTo(equip2.pinYinName);
            });

            // Tile creation is heavier, so it yields on every 21st tile (the counter is checked
            // from 20 down to 0).
            tickCount = 20;
            foreach (EffectEquipItem eei in eeiList)
            {
                // Every ID in eeiList was added to locallabObjZipls in the same pass, so this
                // lookup finds it.
                CreateEquipment(locallabObjZipls[eei.equipId]);

                if (tickCount-- <= 0)
                {
                    tickCount = 20;
                    yield return null;
                }
            }

            yield return null;
        }

        /// <summary>
        /// Names and types are parallel lists read by the same index. Types are compared with a
        /// tile's ClassifyType in UpdateChemistryEquipmentList; index 0 is "All", which starts
        /// selected and is the only one stored in toggles.
        /// </summary>
        void CreateChemistryClassfiyToggle()
        {
            List<string> names = new List<string>()
            {
                MultiLanguageManager.Instance.GetStringByID("Multi_Chemistry_Type_AllClass"),
                MultiLanguageManager.Instance.GetStringByID("Multi_Chemistry_Type_ContainerClass"),
                MultiLanguageManager.Instance.GetStringByID("Multi_Chemistry_Type_MeteringClass"),
                MultiLanguageManager.Instance.GetStringByID("Multi_Chemistry_Type_AuxiliaryClass"),
                MultiLanguageManager.Instance.GetStringByID("Multi_Chemistry_Type_SuppliesClass"),
                MultiLanguageManager.Instance.GetStringByID("Multi_Chemistry_Type_SolidClass"),
                MultiLanguageManager.Instance.GetStringByID("Multi_Chemistry_Type_LiquidClass"),
                MultiLanguageManager.Instance.GetStringByID("Multi_Chemistry_Type_GasClass"),
            };

            List<string> types = new List<string>
            {
                "All",
                "ContainerClass",
                "MeteringClass",
                "Auxiliary",
                "Supplies",
                "Solid",
                "Liquid",
                "Gas"
            };
            for (int index = 0; index < names.Count; ++index)
            {
                ToggleExtendWithSelected toggle = Instantiate<GameObject>(claffifybuttonitemPerfab, claffifyPanel)
                    .GetComponent<ToggleExtendWithSelected>();
                toggle.gameObject.SetActive(true);
                toggle.ToggleChangeEvent = UpdateChemistryEquipmentList;
                toggle._type = types[index];

                toggle.SetName(names[index]);
                if (index == 0)
                {
                    toggle.SetToggleOn(true);
                    toggles.Add(toggle);
                }
            }
        }

        /// <summary>
        /// Marks the package as a drug when DrugDataControl has data for its ID, registers it with
        /// the search helper, creates its all-tab tile and subscribes the tile's download-finished
        /// event.
        /// </summary>
        void CreateEquipment(LocalLabObjZip objzip)
        {

            int eleId = objzip.linkObjZip.ID;

            if (DrugDataControl.Instance.HaveValue(eleId))
            {
                objzip.isDrug = true;
                objzip.drugData = DrugDataControl.Instance.GetDurgData(eleId);
            }

            Singleton<EquipmentsSearchHelper>.Instance.AddSearchEquipment(new Equipment(objzip));

            LabEquipmentNewUIItem ne = SingletonBehaviour<VLabUIComponent>.Instance.LoadUIItem<LabEquipmentNewUIItem>("LabEquipmentNewUIItem", allequipmentcontentPanel);
            ne.InitState(null, objzip, true);
            allEquipment.Add(ne);
            ne.downloadFnishedAction += OnElementDownloadFinished;
        }



        /// <summary>
        /// 元素下载按钮点击下载完成后
        /// </summary>
        /// <param name="element"></param>
        void OnElementDownloadFinished(LabEquipmentNewUIItem equipItem, Action onFinished)
        {
            // Runs when a tile's download ends, to fetch any attached package before onFinished. A
            // drug may need its instrument; other packages may name sub-equipment in Slaves.
            // onFinished runs at once only when nothing further is started.
            if (null == equipItem)
                return;

            //判断在下载完成后需要下载元素附带的信息

            //获取元素的描述信息
            string eleName = equipItem.CurrentLabObjZip.linkObjZip.Name;
            // The freshly downloaded description is read from disk; if the file is absent, the
            // method returns without invoking onFinished.
            string path = ConstantData.LabObjDownLoadPath
                + "/" + eleName + LabConstants.PublishStandalone
                + "/" + eleName + ".ndlab";

            if(!File.Exists(path))
            {
                return;
            }

            JsonData jd = VLabObjDownLoad.LabObjDownLoad.GetObjDescribeData(path);

            if (jd != null)
            {
                //如果找到这个描述文件
                VLabObjDownLoad.LabObjZip zip = new VLabObjDownLoad.LabObjZip();
                // The description is parsed into a new LabObjZip to read IsDrug, DrugInfo and
                // Slaves.
                JsonDataConveter.ToObjFromJson(jd, zip);
                //当其是试剂时
                if (zip.IsDrug)
                {
                    //可能有对应的仪器需要下载
                    int instrumentID = zip.DrugInfo.InstrumnetId;
                    //instrumentID == 0时属于以正常版本下载的试剂，没有关联仪器
                    if (0 != instrumentID && onlineEquipmentInfo.ContainsKey(instrumentID))
                    {
                        // The instrument is fetched only when its description file is absent;
                        // onFinished is then handed to DownloadInstrument and runs after that
                        // download. If the file exists, control falls through to the immediate
                        // onFinished.
                        VLabObjDownLoad.LabObjZip temp = onlineEquipmentInfo[instrumentID];
                        string instrumentPath = string.Format("{0}/{1}{2}/{3}.ndlab", ConstantData.LabObjDownLoadPath,
                               temp.Name,
                               LabConstants.PublishStandalone,
                               temp.Name);

                        //File.Exists用来判断该仪器是否已经下载过了
                        if (!File.Exists(instrumentPath))
                        {
                            // 下载仪器
                            DownloadInstrument(instrumentID, onFinished);

                            // 因为仪器和试剂是1:1关系，所以关联信息ID只有一个
                            return;
                        }
                    }
                }
                else if (!string.IsNullOrEmpty(zip.Slaves))
                {
                    // 下载从器材
                    string[] arrId = zip.Slaves.Split(',');
                    // Slaves is a comma-separated ID list. With "12,,x,15", the empty and
                    // non-numeric entries are skipped. Only IDs in subEquipDict with state
                    // ServerDown or Update are downloaded.
                    if (arrId != null && arrId.Length > 0)
                    {
                        int masterId = equipItem.CurrentLabObjZip.linkObjZip.ID;
                        // The pending list is replaced for this master, so slaves are counted only
                        // for the current download.
                        downloadingSlaves[masterId] = new List<int>();
                        foreach (string strId in arrId)
                        {
                            if (!string.IsNullOrEmpty(strId))
                            {
                                int slaveId = -1;

                                if (int.TryParse(strId, out slaveId))
                                {
                                    if (subEquipDict.ContainsKey(slaveId))
                                    {
                                        LocalLabObjZip item = subEquipDict[slaveId];
                                        if (item.currentState == LabDownState.ServerDown ||
                                            item.currentState == LabDownState.Update)
                                        {
                                            downloadingSlaves[masterId].Add(slaveId);
                                            DownloadSubEquipment(masterId, slaveId, onFinished);
                                        }
                                    }
                                }
                            }
                        }

                        // With any slave pending, onFinished is deferred to the last slave
                        // completion in DownloadSubEquipment.
                        if (downloadingSlaves[masterId].Count > 0)
                        {
                            return;
                        }
                    }
                }
            }

            // Reached when no instrument or slave download was started.
            if (onFinished != null)
            {
                onFinished();
            }
        }

        /// <summary>
        /// Requires slaveId to be in subEquipDict, because the indexer throws otherwise; both
        /// callers check. Sets the state to Loading. At progress &gt;= 1 it marks the slave done,
        /// removes it from the master's pending list, and runs onFinished when that list empties.
        /// With master ID -1 no list exists, so only the completion runs.
        /// </summary>
        void DownloadSubEquipment(int masterId, int slaveId, Action onFinished)
        {
            LocalLabObjZip subEquip = subEquipDict[slaveId];
            subEquip.currentState = LabDownState.Loading;

            DownLoadManager.Instance.downLoadLab.LoadLabObj(subEquip, delegate (VLabObjDownLoad.LabObjDownLoad labObjDownLoad, float progress)
            {
                if (progress >= 1)
                {
                    // 下载完成
                    OnSubEquipmentLoadComplete(labObjDownLoad, progress);

                    if (downloadingSlaves.ContainsKey(masterId))
                    {
                        downloadingSlaves[masterId].Remove(slaveId);
                        if (downloadingSlaves[masterId].Count < 1 && onFinished != null)
                        {
                            onFinished();
                        }
                    }
                }
            });


        }


        /// <summary>
        /// Matches the downloaded package by ID, marks it Normal and registers its unit from the
        /// new description file.
        /// </summary>
        private void OnSubEquipmentLoadComplete(VLabObjDownLoad.LabObjDownLoad labObjDownLoad, float progress)
        {
            VLabObjDownLoad.LabObjZip zip = labObjDownLoad.currentlabObj;
            if (subEquipDict.ContainsKey(zip.ID))
            {
                subEquipDict[zip.ID].currentState = LabDownState.Normal;
                SaveLabObjUnit(subEquipDict[zip.ID].linkObjZip);
            }
        }

        /// <summary>
        /// Sets the state to Loading and runs onFinished once the download reports progress &gt;=
        /// 1.
        /// </summary>
        void DownloadInstrument(int instrumentId, Action onFinished)
        {
            // The caller found the instrument online; one not listed for the current subjects is
            // fetched from the online list.
            LocalLabObjZip labObjZip = locallabObjZipls.ContainsKey(instrumentId) ? locallabObjZipls[instrumentId]
                : new LocalLabObjZip { linkObjZip = onlineEquipmentInfo[instrumentId] };
            labObjZip.currentState = LabDownState.Loading;

            DownLoadManager.Instance.downLoadLab.LoadLabObj(labObjZip, delegate (VLabObjDownLoad.LabObjDownLoad labObjDownLoad, float progress)
            {
                if (progress >= 1)
                {
                    // 下载完成
                    OnInstrumentLoadComplete(labObjDownLoad, progress);

                    if (onFinished != null)
                    {
                        onFinished();
                    }
                }
            });
        }

        /// <summary>
        /// Only instruments held in locallabObjZipls are marked Normal, registered and added to the
        /// resource table here.
        /// </summary>
        void OnInstrumentLoadComplete(VLabObjDownLoad.LabObjDownLoad labObjDownLoad, float progress)
        {
            VLabObjDownLoad.LabObjZip zip = labObjDownLoad.currentlabObj;
            if (locallabObjZipls.ContainsKey(zip.ID))
            {
                locallabObjZipls[zip.ID].currentState = LabDownState.Normal;
                SaveLabObjUnit(locallabObjZipls[zip.ID].linkObjZip);

                //更新资源表信息
                EleLoader.AddElementAgent(zip.Name);
            }
        }

        /// <summary>
        /// Reads the package's local description file, converts it to a LabObjUnit and registers it
        /// with the app's unit manager. A missing file, an unreadable description or a null
        /// conversion registers nothing.
        /// </summary>
        void SaveLabObjUnit(VLabObjDownLoad.LabObjZip eleLabObjZip)
        {
            string path = ConstantData.LabObjDownLoadPath + "/" + eleLabObjZip.Name 
                + LabConstants.PublishStandalone 
                + "/" + eleLabObjZip.Name + ".ndlab";

            if (!File.Exists(path))
                return;

            VLabObjDownLoad.LabObjZip currLabObjZip = VLabObjDownLoad.LabObjDownLoad.GetObjZipFromDescribeFile(path);


            if (currLabObjZip == null)
                return;

            LabObjUnit labObjUnit = currLabObjZip.ToLabObjUnit();

            if (labObjUnit != null)
            {
                AppData.LabObjUnitManager.AddObjUnit(labObjUnit);
            }
        }

        /// <summary>
        /// "All" shows every tile; any other class shows only tiles whose ClassifyType equals it
        /// exactly.
        /// </summary>
        void UpdateChemistryEquipmentList(string className)
        {
            verscrollbar.value = 1f;
            foreach (LabEquipmentNewUIItem item in allEquipment)
            {
                bool isShow = className == "All" || item.ClassifyType == className;
                item.gameObject.SetActive(isShow);
            }
        }

        /// <summary>
        /// Handler for the subject toggles. It resets the scrollbar and shows a tile when the name
        /// is "All" or matches either the tile's ClassifyType or its package classification.
        /// </summary>
        void UpdateEquipmentList(string name)
        {
            verscrollbar.value = 1f;
            foreach (LabEquipmentNewUIItem item in allEquipment)
            {
                // A chemistry tile's ClassifyType is its sub-class, so its subject is matched too.
                if (name == "All" || item.ClassifyType == name || item.CurrentLabObjZip.linkObjZip.classsificate == name)
                {
                    item.gameObject.SetActive(true);
                }
                else
                {
                    item.gameObject.SetActive(false);
                }
            }
        }


        /// <summary>
        /// 获取学科
        /// </summary>
        /// <param name="id">学科id,用"#"做分割</param>
        /// <returns></returns>
        List<string> GetSubjectName(string id)
        {
            // Unmapped IDs are dropped: "0#3#8" gives ["Circuit", "Chemistry"]. An empty string
            // splits to [""], which is not a key, so the result is empty.
            List<string> subjectlist = new List<string>();
            string[] subject = id.Split('#');
            for (int i = 0; i < subject.Length; i++)
            {
                if (classifyDict.ContainsKey(subject[i]))
                {
                    subjectlist.Add(classifyDict[subject[i]]);
                }
            }
            return subjectlist;
        }
        #endregion

        #region 当前器材区域

        /// <summary>
        /// onlineEquipmentInfo is filled first because RefreshCurrentEquipments, CoverToLabObjZip
        /// and CreateAllEquipments all read it.
        /// </summary>
        void InitEquipmentPanel(List<VLabObjDownLoad.LabObjZip> equips)
        {
            onlineEquipmentInfo.Clear();
            foreach (LabObjZip equip in equips)
            {
                if (!onlineEquipmentInfo.ContainsKey(equip.ID))
                {
                    onlineEquipmentInfo.Add(equip.ID, equip);
                }
            }

            // Current tiles built in Start are re-initialized now that online versions are known,
            // which can turn a ready tile into an update.
            RefreshCurrentEquipments();

            // Despite its name, it only hides the two section titles.
            AddConnectWay();
            //生成所有设备
            Scheduler.Instance.StartCoroutine(CreateAllEquipments());
            // Only the current tab's content is measured, so it need not wait for the all-tab
            // coroutine.
            ReSetScrollContentPos();
        }

        /// <summary>
        /// Hides both current-tab section titles.
        /// </summary>
        void AddConnectWay()
        {
            currentconnecttitle.gameObject.SetActive(false);
            currentequipmenttitle.gameObject.SetActive(false);
        }

        /// <summary>
        /// Walks the templates by index up to the dictionary's count and adds a tile for each.
        /// </summary>
        void AddEquipmentToCurrentPanel()
        {
            Dictionary<string, EquipTemplateInstance> dictemplateInstance =
                Singleton<LabModelInstance>.Instance.sceneModelInstance.equipmentTemplateModelInstance.dicEquipTemplateInstance;
            if (dictemplateInstance.Count <= 0)
                return;
            for (int i = 0; i < dictemplateInstance.Count; i++)
            {
                EquipTemplateInstance instance = Singleton<LabModelInstance>.Instance.sceneModelInstance.
                    equipmentTemplateModelInstance.GetEquipTemplateInstanceByIndex(i);
                AddUIItem(instance);
            }
        }

        /// <summary>
        /// A template whose package has no local description (ServerDown) gets no tile and is not
        /// added to currentClassify.
        /// </summary>
        void AddUIItem(EquipTemplateInstance instance)
        {
            LocalLabObjZip zip = CoverToLabObjZip(instance);
            if (zip.currentState == LabDownState.ServerDown)
                return;
            
            LabEquipmentNewUIItem e = SingletonBehaviour<VLabUIComponent>.Instance
                .LoadUIItem<LabEquipmentNewUIItem>("LabEquipmentNewUIItem", currentequipmentcontent);

            e.InitState(instance, zip, isAllEquipPanel:false);
            // The same package ID can be added more than once; CreateAllEquipments tolerates this
            // because it checks Contains before adding a subject.
            currentClassify.Add(zip.linkObjZip.ID);
            curLabEquipmentsItemList.Add(e);

            // Same download-finished handling as all-tab tiles, so attached instruments and slaves
            // are fetched from either tab.
            e.downloadFnishedAction += OnElementDownloadFinished;
        }

        /// <summary>
        /// Only re-initializes tiles that already exist (matched by GUID); it creates none.
        /// </summary>
        void RefreshCurrentEquipments()
        {
            Dictionary<string, EquipTemplateInstance> dictemplateInstance =
                Singleton<LabModelInstance>.Instance.sceneModelInstance.equipmentTemplateModelInstance.dicEquipTemplateInstance;
            if (dictemplateInstance.Count <= 0)
                return;
            for (int i = 0; i < dictemplateInstance.Count; i++)
            {
                EquipTemplateInstance instance = Singleton<LabModelInstance>.Instance.sceneModelInstance.
                    equipmentTemplateModelInstance.GetEquipTemplateInstanceByIndex(i);
                RefreshUIItem(instance);
            }
        }

        /// <summary>
        /// Templates still without a local package are skipped, and a template with no matching
        /// tile is ignored.
        /// </summary>
        void RefreshUIItem(EquipTemplateInstance instance)
        {
            LocalLabObjZip zip = CoverToLabObjZip(instance);
            if (zip.currentState == LabDownState.ServerDown)
                return;
            // 检查是否存在，存在刷新
            LabEquipmentNewUIItem item = curLabEquipmentsItemList.Find(delegate(LabEquipmentNewUIItem equipItem)
                {
                    return equipItem._guid == instance.GUID;
                });

            if (null != item)
            {
                // 刷新
                item.InitState(instance, zip, isAllEquipPanel:false);
            }


        }

        /// <summary>
        /// Each ID is applied as a count of 1, processed from the last entry to the first.
        /// </summary>
        public void UpdateItems(string[] ids)
        {
            if (ids == null || ids.Length == 0)
                return;

            for (int i = ids.Length - 1; i >= 0; --i)
            {
                UpdateItem(ids[i], 1);
            }
        }

        /// <summary>
        /// Keys of objects created from the all tab are ignored. An unknown key creates a new
        /// template from the scene object, with count 1, plus a tile. A known key updates the
        /// tile's count, and the tile leaves the list when its count drops to 0 or below.
        /// </summary>
        public void UpdateItem(string key, int count)
        {
            if (MonoSingleton<LabObjectIdManager>.Instance.ListGuidsCreateInAllEquipPanel.Contains(key))
                return;


            int index = FindItem(key);

            // index + 1 > Count treats an index beyond the list like a missing tile.
            if (index < 0 || index + 1 > curLabEquipmentsItemList.Count)
            {
                EquipObjectInstance equipObjectInstance =
                    Singleton<LabModelInstance>.Instance.sceneModelInstance.equipObjectModelInstance.GetEquipObjectInstance(key);
                if(equipObjectInstance == null)
                {
                    return;
                }

                // UI objects never get a template or a tile.
                if (equipObjectInstance.EquipObjectType == EquipObjectType.UIObject)
                {
                    return;
                }

                EquipTemplateData equipTemplateData = new EquipTemplateData();
                if (equipObjectInstance.EquipObjectType == EquipObjectType.Single)
                {
                    equipTemplateData.equipType = EquipType.Single;
                }
                else if (equipObjectInstance.EquipObjectType == EquipObjectType.Fixed)
                {
                    equipTemplateData.equipType = EquipType.Fixed;
                    if (equipObjectInstance.EquipTemplateInstance != null)
                    {
                        equipTemplateData.isFixed = equipObjectInstance.EquipTemplateInstance.IsFixed;
                    }
                }
                // The ToJson/ToObject round trip builds a separate EquipData object for the
                // template from the scene object's data.
                string json = JsonMapper.ToJson(equipObjectInstance.data.equipData);
                equipTemplateData.equipData = JsonMapper.ToObject<EquipData>(json);
                equipTemplateData.numCount = 1;
                EquipTemplateInstance equipTemplateInstance = Singleton<LabModelInstance>.Instance.
                    sceneModelInstance.equipmentTemplateModelInstance.AddEquipTemplateInstance(equipTemplateData);
                equipTemplateInstance.SetData(Singleton<LabModelInstance>.Instance.sceneModelInstance, equipTemplateData);
                AddUIItem(equipTemplateInstance);
                // If the window is hidden, the right toolbar's equipment toggle is opened so the
                // new item can be seen.
                if (!gameObject.activeSelf && this.rightToolBarWnd != null)
                {
                    this.rightToolBarWnd.OpenToggle(RightPanelTogType.EquipTogType);
                }
            }
            else
            {
                // 刷新
                curLabEquipmentsItemList[index].UpdateMaxNum(count);
                // The count is read after UpdateMaxNum; an item at 0 or below leaves the tracked
                // list.
                if (curLabEquipmentsItemList[index].GetCount() <= 0)
                {
                    curLabEquipmentsItemList.RemoveAt(index);
                }

                // With no templates left, the window closes and the list is emptied so FindItem
                // matches nothing stale.
                if (Singleton<LabModelInstance>.Instance.sceneModelInstance.equipmentTemplateModelInstance.
                    GetAllEquipTemplateInstance().Count == 0)
                {
                    CloseSelf();
                    curLabEquipmentsItemList.Clear();
                }
                else if (!gameObject.activeSelf && this.rightToolBarWnd != null)
                {
                    this.rightToolBarWnd.OpenToggle(RightPanelTogType.EquipTogType);
                }
            }
            ReSetScrollContentPos();
        }

        /// <summary>
        /// this != null uses Unity's equality, which fails after the object is destroyed. It counts
        /// active children in rows of 4; 9 tiles with cell height 120 and spacing 10 give 3 rows,
        /// 3×120 + 2×10 = 380. The bottom edge is then set 380 below the top edge.
        /// </summary>
        public void ReSetScrollContentPos()
        {
            if (this != null)
            {
                RectTransform rt = (currentequipmentcontent as RectTransform);
                if (rt != null)
                {
                    int count = 0;
                    foreach (Transform transform in currentequipmentcontent.transform)
                    {
                        if (transform.gameObject.activeSelf)
                        {
                            count++;
                        }
                    }
                    int line = count / 4;
                    if (count % 4 > 0)
                    {
                        line++;
                    }
                    GridLayoutGroup group = currentequipmentcontent.GetComponent<GridLayoutGroup>();
                    _curPanelHeight = group.cellSize.y * line + group.spacing.y * Mathf.Max(line - 1, 0);
                    rt.offsetMin = new Vector2(rt.offsetMin.x, rt.offsetMax.y - _curPanelHeight);
                }
            }
        }

        void SetCurrrentPanelHeight()
        {
            // Sets the stored height to a single row's cell height.
            _curPanelHeight = currentequipmentcontent.GetComponent<GridLayoutGroup>().cellSize.y;
        }

        /// <summary>
        /// Maps the key to an ID through the list data manager and returns the index of the tile
        /// with that _guid, or -1 if none.
        /// </summary>
        int FindItem(string key)
        {
            string id = MonoSingleton<LabEquipmentListDataManger>.Instance.GetLabEquipmentByID(key) ;

            return  curLabEquipmentsItemList.FindIndex((x) => { return x._guid == id; });
        }

        /// <summary>
        /// The package entry is taken from locallabObjZipls, then from the online list, else built
        /// from the template's name, resource name and type. State is checked only for a new entry.
        /// Drug data from the template JSON is applied in every case.
        /// </summary>
        private LocalLabObjZip CoverToLabObjZip(EquipTemplateInstance objzip)
        {
            LocalLabObjZip localLabObjZip;
            if (locallabObjZipls.ContainsKey(objzip.LabObjectType))
            {
                localLabObjZip = locallabObjZipls[objzip.LabObjectType];
            }
            else
            {
                localLabObjZip = new LocalLabObjZip();
                if (onlineEquipmentInfo.ContainsKey(objzip.LabObjectType))
                {
                    localLabObjZip.linkObjZip = onlineEquipmentInfo[objzip.LabObjectType];
                }
                else
                {
                    localLabObjZip.linkObjZip = new LabObjZip();
                    localLabObjZip.linkObjZip.LabObjName = objzip.ObjName;
                    localLabObjZip.linkObjZip.Name = objzip.ResourceName;
                    localLabObjZip.linkObjZip.ID = objzip.LabObjectType;
                }

                CheckDownLoadStat(localLabObjZip);
            }

            // 检查是否是药品
            DrugData data = GetDrugFromEquipment(objzip);

            if (data != null)
            {
                localLabObjZip.isDrug = true;
                localLabObjZip.drugData = data;
            }

            return localLabObjZip;
        }

        /// <summary>
        /// Stores the disk-derived state on the entry.
        /// </summary>
        void CheckDownLoadStat(LocalLabObjZip localLabObjZip)
        {
            LabObjZip labObjZip = localLabObjZip.linkObjZip;
            localLabObjZip.currentState = CheckLabObjectState(labObjZip);
        }

        /// <summary>
        /// A missing or unreadable description gives ServerDown. When CheckNewVersion reports for
        /// the local against the online version, the result is Update. A drug whose linked online
        /// instrument has no local file also gives Update; every other case gives Normal.
        /// </summary>
        private LabDownState CheckLabObjectState(VLabObjDownLoad.LabObjZip labObjZip)
        {
            string curPath = string.Format("{0}/{1}{2}/{3}.ndlab", ConstantData.LabObjDownLoadPath,
                                                            labObjZip.Name,
                                                            LabConstants.PublishStandalone,
                                                            labObjZip.Name);

            if (!File.Exists(curPath))
            {
                return LabDownState.ServerDown;
            }

            JsonData jd = VLabObjDownLoad.LabObjDownLoad.GetObjDescribeData(curPath);

            if (jd == null)
            {
                return LabDownState.ServerDown;
            }
            else
            {
                LabObjZip currLabObjZip = new LabObjZip();
                JsonDataConveter.ToObjFromJson(jd, currLabObjZip);

                if (currLabObjZip.IsDrug)
                {
                    if (VLabObjDownLoad.LabObjDownLoad.CheckNewVersion(currLabObjZip.LabObjVersion, labObjZip.LabObjVersion))
                    {
                        return LabDownState.Update;
                    }
                    else
                    {
                        // 检查试剂对应的器材是否存在
                        if (onlineEquipmentInfo.ContainsKey(currLabObjZip.DrugInfo.InstrumnetId))
                        {
                            VLabObjDownLoad.LabObjZip equip = onlineEquipmentInfo[currLabObjZip.DrugInfo.InstrumnetId];
                            string instrumentPath = string.Format("{0}/{1}{2}/{3}.ndlab", ConstantData.LabObjDownLoadPath,
                                                            equip.Name,
                                                            LabConstants.PublishStandalone,
                                                            equip.Name);
                            //判断对应的仪器是否已经下载过了
                            if (!File.Exists(instrumentPath))
                            {
                                return LabDownState.Update;
                            }
                            else
                            {
                                return LabDownState.Normal;
                            }
                        }
                        else
                        {
                            // 检查更新之后发现没有试剂对应的仪器信息
                            return LabDownState.Normal;
                        }
                    }
                }
                else
                {
                    if (VLabObjDownLoad.LabObjDownLoad.CheckNewVersion(currLabObjZip.LabObjVersion, labObjZip.LabObjVersion))
                    {
                        return LabDownState.Update;
                    }
                    else
                    {
                        return LabDownState.Normal;
                    }
                }
            }
        }

        /// <summary>
        /// Drug data is decided by the template's equipment JSON, not by package ID.
        /// </summary>
        DrugData GetDrugFromEquipment(EquipTemplateInstance objzip)
        {
            return DrugDataControl.Instance.GetDrugByJson(objzip.equipInstance.JsonData);
        }
        #endregion

        #region 搜索区域

        /// <summary>
        /// Same reset as ClearInputField, but it keeps the typed text and the scrollbar position.
        /// </summary>
        void HideSearchNullPanel()
        {
            searchnullpanel.SetActive(false);
            listPanel.gameObject.SetActive(true);
            claffifyPanel.gameObject.SetActive(true);
            if (toggles != null && toggles.Count != 0)
            {
                toggles[0].SetToggleOn(true);
            }

            if (allEquipment == null)
                return;

            for (int i = 0; i < allEquipment.Count; i++)
            {
                allEquipment[i].gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Only the empty-result panel stays visible; the list and the classify toggles are hidden.
        /// </summary>
        void ShowSearchNullPanel()
        {
            searchnullpanel.SetActive(true);
            listPanel.gameObject.SetActive(false);
            claffifyPanel.gameObject.SetActive(false);
        }

        #endregion
        /// <summary>
        /// Hit-tests the window rect with the global UI camera.
        /// </summary>
        protected override bool IsPointerOn(Vector3 pos)
        {
            return (U3DUtil.IsPointerOnUI(pos, this.transform as RectTransform, Singleton<LabCameraMgr>.Instance.GetCamera(LabCameraType.GlobalUI).CameraObject));
        }

        /// <summary>
        /// Set by the pointer enter/exit handlers below; it reflects the last event only.
        /// </summary>
        bool _isPointerIn = false;
        public bool IsPointerIn { get { return _isPointerIn; } }
        public void OnPointerExit(PointerEventData eventData)
        {
            _isPointerIn = false;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            _isPointerIn = true;
        }

         /// <summary>
         /// Enter or keypad Enter runs a search when the field has text; each press restarts the
         /// 0.36 s delay.
         /// </summary>
         void Update()
        {
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                if (!string.IsNullOrEmpty(searchinputfield.text))
                {
                    SearchEquipment();
                }
            }


        }
    }
}
