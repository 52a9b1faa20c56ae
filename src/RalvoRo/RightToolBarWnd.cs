/*
 * Drives the right-hand toolbar with four tabs: equipment, steps, test points and data. Each tab's
 * Toggle listener routes into OnTogClick, which opens or hides that tab's panel, recolours its
 * label and moves the panel under a normal or mirrored root through freshUI. The steps and test
 * point tabs each pick between a newer-format window and the shared LabInfoExpandWnd, depending on
 * whether older-format lab data exists. OpenToggle, CloseTog, CloseToolBar and OpenInit mostly
 * drive the panels by setting Toggle.isOn, which fires that same listener only when the value
 * actually changes. SetMirror re-places the open panels and flips the toolbar's own visuals.
 */
using MultiLanguage;
using RalvoRo;
using RalvoRo.LabEvent;
using RalvoRo.LabFramework;
using RalvoRo.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UIWidgets;
using DG.Tweening;

namespace RalvoRo
{
/// <summary>
/// 右侧工具栏
/// </summary>
public class RightToolBarWnd : VLabWndBase, IMsgReceiver,IMsgSender,IWndMirror
{
    [SerializeField]
    ButtonAdvanced btnUnFold;
    [SerializeField]
    ButtonAdvanced btnClose;
    [SerializeField]
    Toggle toggleEquip;
    [SerializeField]
    Toggle toggleStep;
    [SerializeField]
    Toggle togglePoint;
    [SerializeField]
    Toggle toggleData;
    [SerializeField]
    Transform toolBar;
    [SerializeField]
    Text togEquipText;
    [SerializeField]
    Text togStepText;
    [SerializeField]
    Text togPointText;
    [SerializeField]
    Text togDataText;

    [SerializeField]
    GameObject TogEquipLabelBackImg;
    [SerializeField]
    GameObject TogStepLabelBackImg;
    [SerializeField]
    GameObject TogPointLabelBackImg;
    [SerializeField]
    GameObject TogDataLabelBackImg;

    [SerializeField] private Transform dataPanel;

    /// <summary>
    /// Label text colour of a tab that is off; 60/255 gives about 0.235 on each RGB channel, a dark
    /// grey.
    /// </summary>
    Color normaltColor = new Color(60f/255, 60f/255, 60f/255, 1);
    /// <summary>
    /// Label text colour of a tab that is on.
    /// </summary>
    Color selectColor = new Color(1, 244f/255, 126f/255, 1);

    /// <summary>
    /// Instantiated the first time the steps tab turns on while no older-format step data exists;
    /// the instance is then kept in stepsWnd.
    /// </summary>
    public GameObject stepsWndPrefab;

    /// <summary>
    /// Set when the steps tab opens LabInfoExpandWnd for older-format steps; OnTogClickStepTogType
    /// reparents this window in that case.
    /// </summary>
    LabInfoExpandWnd infoWnd;

    /// <summary>
    /// Same window type as infoWnd, set when the test point tab shows older-format test points.
    /// </summary>
    LabInfoExpandWnd testpointWnd;

    /// <summary>
    /// Opened on the first equipment toggle-on and reused afterwards; null until then, which
    /// CloseTog checks for.
    /// </summary>
    LaboratoryEquipmentWnd equipmentWnd;

    // A lab in the newer form holds no steps or key points in the older form; these lists show its own.
    StepsWnd stepsWnd;

    /// <summary>
    /// Reopened through OpenWnd each time the test point tab turns on for newer-format data.
    /// </summary>
    TestPointWnd pointsWnd;

    /// <summary>
    /// True when older-format step data exists; it picks both the window the steps tab opens and
    /// the transform OnTogClickStepTogType reparents, so both places read it the same way.
    /// </summary>
    static bool OldSteps => OldLabDataAccessor.GetOldStepData() != null;

    /// <summary>
    /// True when the older-format test point list has entries; an empty list selects TestPointWnd
    /// instead.
    /// </summary>
    static bool OldTestPoints => OldLabDataAccessor.GetOldTestPointData().Count > 0;

    public LaboratoryEquipmentWnd EquipmentWnd
    {
        get
        {
            return equipmentWnd;
        }
    }

    /// <summary>
    /// Registered here and removed in OnDestroy, so the full-screen handler stays bound while the
    /// window is hidden.
    /// </summary>
    void Awake()
    {
        this.RegisterMsgByChannel(MsgChannel.UI, NDEventName.PickFullSceen, FullScreenCallBack);
    }

    void OnDestroy()
    {
        this.UnRegisterMsgByChannel(MsgChannel.UI, NDEventName.PickFullSceen);
    }

    /// <summary>
    /// The message data must be a bool; false hides the toolbar through FullScreenOn and true shows
    /// it again through FullScreenClose.
    /// </summary>
    protected void FullScreenCallBack(string msgName, object msgData)
    {
        if (!(bool)msgData)
        {
            FullScreenOn();
        }
        else
        {
            FullScreenClose();
        }
    }

    /// <summary>
    /// Each toggle listener passes its tab type and new value into OnTogClick, so user clicks and
    /// code that sets isOn take the same path.
    /// </summary>
    protected override void BindEvents()
    {
        base.BindEvents();

        btnUnFold.onClick.AddListener(UnfoldWnd);
        btnClose.onClick.AddListener(CloseToolBar);
        toggleEquip.onValueChanged.AddListener(delegate (bool value) {
            OnTogClick(RightPanelTogType.EquipTogType, value);
        });
        toggleStep.onValueChanged.AddListener(delegate (bool value) {
            OnTogClick(RightPanelTogType.StepTogType,value);
        });
        togglePoint.onValueChanged.AddListener(delegate (bool value) {
            OnTogClick(RightPanelTogType.PointTogType, value);
        });
        toggleData.onValueChanged.AddListener(delegate (bool value) {
            OnTogClick(RightPanelTogType.DataTogType, value);
        });
    }

    /// <summary>
    /// Reverses the collapsed state by hiding the unfold button and showing the toolbar; tabs that
    /// CloseToolBar turned off stay off.
    /// </summary>
    void UnfoldWnd()
    {
        btnUnFold.gameObject.SetActive(false);
        toolBar.gameObject.SetActive(true);
        VLabEditor.Instance.CloseCurrentWnd();
    }

    /// <summary>
    /// Collapses the toolbar and turns every panel toggle off, also before the equipment panel
    /// was first opened.
    /// </summary>
    public void CloseToolBar()
    {
        UnityEngine.Debug.LogWarning("****CloseToolBar***");
        toolBar.gameObject.SetActive(false);
        CloseTog(RightPanelTogType.EquipTogType);
        CloseTog(RightPanelTogType.StepTogType);
        CloseTog(RightPanelTogType.PointTogType);
        CloseTog(RightPanelTogType.DataTogType);
        btnUnFold.gameObject.SetActive(true);
        VLabEditor.Instance.CloseCurrentWnd();
    }

    /// <summary>
    /// 全屏开启
    /// </summary>
    public void FullScreenOn()
    {
        // Collapses the toolbar like CloseToolBar but leaves every tab's state as it was; panels
        // reparented under the toolbar's roots hide with it.
        toolBar.gameObject.SetActive(false);
        btnUnFold.gameObject.SetActive(true);
        NDDataHelper.AddEvent("playbackmode001007");
    }

    /// <summary>
    /// 全屏关闭
    /// </summary>
    public void FullScreenClose()
    {
        // Shows the toolbar again without touching tab states, so panels that were open before
        // come back with it.
        toolBar.gameObject.SetActive(true);
        btnUnFold.gameObject.SetActive(false);
        NDDataHelper.AddEvent("playbackmode001007001");
    }

    private void OnTogClick(RightPanelTogType rightPanelTogType, bool value)
    {
        // Runs for every toggle change, on or off, before any panel is touched.
        VLabEditor.Instance.CloseCurrentWnd();
        switch (rightPanelTogType)
        {
            case RightPanelTogType.EquipTogType:
                if (value)
                {
                    togEquipText.color = selectColor;

                    TogEquipLabelBackImg.SetActive(true);

                    // The first open creates and stores the window; later opens only show the
                    // stored one again.
                    if (equipmentWnd == null)
                    {
                        equipmentWnd = VLabUIComponent.Instance.OpenWnd<LaboratoryEquipmentWnd>();
                    }
                    else
                    {
                        VLabUIComponent.Instance.ShowWnd<LaboratoryEquipmentWnd>(true);
                    }

                    // Assigned on every open so the equipment window can call back into this
                    // toolbar.
                    equipmentWnd.rightToolBarWnd = this;

                    // Places the window under the normal or mirrored root to match the editor's
                    // current mirror state.
                    OnTogClickEquipmentType(VLabEditor.Instance.Mirror);
                    equipmentWnd.transform.parent.gameObject.SetActive(true);

                    NDDataHelper.AddEvent("playbackmode001008001");
                }
                else
                {
                    togEquipText.color = normaltColor;

                    TogEquipLabelBackImg.SetActive(false);

                    VLabUIComponent.Instance.ShowWnd<LaboratoryEquipmentWnd>(false);
                    // The parent activated by the on branch is hidden too.
                    equipmentWnd.transform.parent.gameObject.SetActive(false);
                }
                break;
            case RightPanelTogType.StepTogType:
                if (value)
                {
                    togStepText.color = selectColor;

                    TogStepLabelBackImg.SetActive(true);

                    // Newer-format data: the steps list is a prefab instance held here rather than
                    // a managed window, and the break skips the older-format path below.
                    if (!OldSteps)
                    {
                        // Made once, then shown or hidden.
                        if (stepsWnd == null)
                        {
                            stepsWnd = Instantiate(stepsWndPrefab).GetComponent<StepsWnd>();
                            stepsWnd.rightToolBarWnd = this;
                        }
                        stepsWnd.gameObject.SetActive(true);
                        // stepsWnd must be assigned before this call, because
                        // OnTogClickStepTogType reparents stepsWnd.transform when OldSteps is
                        // false.
                        OnTogClickStepTogType(VLabEditor.Instance.Mirror);
                        stepsWnd.UpdateData();
                        NDDataHelper.AddEvent("playbackmode001008002");
                        break;
                    }

                    // The steps and test point toggles share one LabInfoExpandWnd type, so closing
                    // either closes that window.
                    infoWnd = VLabUIComponent.Instance.OpenWnd<LabInfoExpandWnd>();
                    OnTogClickStepTogType(VLabEditor.Instance.Mirror);
                   
                    // The single older-format step entry is wrapped in a one-element list for
                    // InitData.
                    infoWnd.InitData(LabInfoExpandWnd.WndType.LabSteps, new List<OldLabData.LabParticleIntroduceData> { OldLabDataAccessor.GetOldStepData() });
                    NDDataHelper.AddEvent("playbackmode001008002");
                }
                else
                {
                    togStepText.color = normaltColor;

                    TogStepLabelBackImg.SetActive(false);

                    // The kept instance is only hidden, not destroyed, so the next toggle-on
                    // reuses it.
                    if (!OldSteps)
                    {
                        stepsWnd.gameObject.SetActive(false);
                        break;
                    }
                    VLabUIComponent.Instance.CloseWnd<LabInfoExpandWnd>();
                }
                break;
            case RightPanelTogType.PointTogType:
                if (value)
                {
                    togPointText.color = selectColor;

                    TogPointLabelBackImg.SetActive(true);

                    // Unlike stepsWnd, TestPointWnd is opened on every toggle-on and closed on
                    // every toggle-off.
                    if (!OldTestPoints)
                    {
                        pointsWnd = VLabUIComponent.Instance.OpenWnd<TestPointWnd>();
                        pointsWnd.rightToolBarWnd = this;
                        OnTogClickTestPointType(VLabEditor.Instance.Mirror);
                        NDDataHelper.AddEvent("playbackmode001008003");
                        break;
                    }

                    testpointWnd = VLabUIComponent.Instance.OpenWnd<LabInfoExpandWnd>();
                    OnTogClickTestPointType(VLabEditor.Instance.Mirror);
                    // The whole older-format test point list goes to the window as it is.
                    testpointWnd.InitData(LabInfoExpandWnd.WndType.LabPoints, OldLabDataAccessor.GetOldTestPointData());
                    NDDataHelper.AddEvent("playbackmode001008003");
                }
                else
                {
                    togPointText.color = normaltColor;

                    TogPointLabelBackImg.SetActive(false);

                    if (!OldTestPoints)
                    {
                        VLabUIComponent.Instance.CloseWnd<TestPointWnd>();
                        break;
                    }
                    VLabUIComponent.Instance.CloseWnd<LabInfoExpandWnd>();
                }
                break;
            case RightPanelTogType.DataTogType:
                if (value)
                {
                    // Both the panel and its current parent are activated; OnTogClickDataTogType
                    // then moves the panel under the root matching the mirror state and shows that
                    // root.
                    dataPanel.parent.gameObject.SetActive(true);
                    dataPanel.gameObject.SetActive(true);

                    togDataText.color = selectColor;

                    TogDataLabelBackImg.SetActive(true);

                    OnTogClickDataTogType(VLabEditor.Instance.Mirror);

                    NDDataHelper.AddEvent("playbackmode001008004");
                }
                else
                {
                    // The parent here is the root freshUI last placed the panel under, so hiding
                    // it hides that root.
                    dataPanel.parent.gameObject.SetActive(false);
                    dataPanel.gameObject.SetActive(false);

                    togDataText.color = normaltColor;

                    TogDataLabelBackImg.SetActive(false);
                }
                break;
        }
    }

    /// <summary>
    /// For steps, test points and data only isOn is set, and the listener does the work if the
    /// toggle was off; equipment also shows its window and parent directly, which needs
    /// equipmentWnd to exist already.
    /// </summary>
    public void OpenToggle(RightPanelTogType rightPanelTogType)
    {
        switch (rightPanelTogType)
        {
            case RightPanelTogType.EquipTogType:
                toggleEquip.isOn = true;
                togEquipText.color = selectColor;

                TogEquipLabelBackImg.SetActive(true);

                VLabUIComponent.Instance.ShowWnd<LaboratoryEquipmentWnd>(true);
                this.equipmentWnd.transform.parent.gameObject.SetActive(true);
                break;
            case RightPanelTogType.StepTogType:
                toggleStep.isOn = true;
                break;
            case RightPanelTogType.PointTogType:
                togglePoint.isOn = true;
                break;
            case RightPanelTogType.DataTogType:
                toggleData.isOn = true;
                break;
        }
    }

    /// <summary>
    /// Turning a toggle off fires OnTogClick with false only if it was on; equipment also hides its
    /// window directly, which covers a toggle that was already off.
    /// </summary>
    public void CloseTog(RightPanelTogType rightPanelTogType)
    {
        switch (rightPanelTogType)
        {
            case RightPanelTogType.EquipTogType:
                toggleEquip.isOn = false;
                togEquipText.color = normaltColor;

                TogEquipLabelBackImg.SetActive(false);

                VLabUIComponent.Instance.ShowWnd<LaboratoryEquipmentWnd>(false);
                if (equipmentWnd != null)
                {
                    equipmentWnd.transform.parent.gameObject.SetActive(false);
                }
                break;
            case RightPanelTogType.StepTogType:
                toggleStep.isOn = false;
                break;
            case RightPanelTogType.PointTogType:
                togglePoint.isOn = false;
                break;
            case RightPanelTogType.DataTogType:
                toggleData.isOn = false;
                break;
        }
    }

    /// <summary>
    /// Shows exactly one of the two roots, moves tran under it and resets its anchored position,
    /// rotation and scale so the panel sits at that root's origin; SetParent keeps world placement
    /// by default, so without the reset the panel would keep its old screen offset.
    /// </summary>
    void freshUI(bool mirror, Transform root, Transform rootMirror, Transform tran)
    {
        if (mirror)
        {
            root.gameObject.SetActive(false);
            rootMirror.gameObject.SetActive(true);
            tran.SetParent(rootMirror);
        }
        else
        {
            root.gameObject.SetActive(true);
            rootMirror.gameObject.SetActive(false);
            tran.SetParent(root);
        }

        (tran as RectTransform).anchoredPosition3D = Vector3.zero;
        tran.localRotation = Quaternion.identity;
        tran.localScale = Vector3.one;
    }

    /// <summary>
    /// Reparents whichever steps window the OldSteps test selects; that window must already exist.
    /// </summary>
    private void OnTogClickStepTogType(bool mirror)
    {
        freshUI(mirror,
            toolBar.Find("StepsWndRoot"), toolBar.Find("StepsWndRootMirror"),
            OldSteps ? infoWnd.transform : stepsWnd.transform);        
    }

    private void OnTogClickDataTogType(bool mirror)
    {
        freshUI(mirror,
        toolBar.Find("ExperimentalDataRoot"), toolBar.Find("ExperimentalDataRootMirror"),
        dataPanel);
    }

    /// <summary>
    /// Same as the steps case, choosing between testpointWnd and pointsWnd by OldTestPoints.
    /// </summary>
    private void OnTogClickTestPointType(bool mirror)
    {
        freshUI(mirror,
            toolBar.Find("TestPointWndRoot"), toolBar.Find("TestPointWndRootMirror"),
            OldTestPoints ? testpointWnd.transform : pointsWnd.transform);
    }

    private void OnTogClickEquipmentType(bool mirror)
    {
        freshUI(mirror,
            toolBar.Find("EquipmentWndRoot"), toolBar.Find("EquipmentWndRootMirror"),
            equipmentWnd.transform);
    }

    /// <summary>
    /// Only panels whose toggle is on are moved here; the others pick up VLabEditor.Instance.Mirror
    /// the next time OnTogClick opens them.
    /// </summary>
    public void SetMirror(bool mirror)
    {
        if (toggleEquip.isOn)
        {
            OnTogClickEquipmentType(mirror);
        }

        if (toggleStep.isOn)
        {
            OnTogClickStepTogType(mirror);
        }

        if (togglePoint.isOn)
        {
            OnTogClickTestPointType(mirror);
        }

        if (toggleData.isOn)
        {
            OnTogClickDataTogType(mirror);
        }

        VLabEditor.MirrorUIPosition(btnUnFold.transform as RectTransform);
        var background = toolBar.Find("BackGround");

        // Mirrored: a -1 x scale flips the background, the unfold button is flipped and shifted
        // right by its own width, and the toolbar sits at zero; the other branch restores the
        // unflipped scales and the toolbar's -40 x position.
        if (mirror)
        {
            background.localScale = new Vector3(-1, 1, 1);

            btnUnFold.transform.localScale = new Vector3(-1, 1, 1);
            (btnUnFold.transform as RectTransform).anchoredPosition = new Vector2((btnUnFold.transform as RectTransform).sizeDelta.x, 0);

            (toolBar.transform as RectTransform).anchoredPosition = Vector2.zero;
        }
        else
        {
            background.localScale = Vector3.one;

            btnUnFold.transform.localScale = Vector3.one;
            (btnUnFold.transform as RectTransform).anchoredPosition = new Vector2(0, 0);

            (toolBar.transform as RectTransform).anchoredPosition = new Vector2(-40, 0);
        }


        // Swaps each tab's sprites to match the new side.
        setToggleMirror(toggleEquip,mirror);
        setToggleMirror(toggleStep, mirror);
        setToggleMirror(togglePoint, mirror);
        setToggleMirror(toggleData, mirror);
    }

    /// <summary>
    /// Toggles without a RightToolBarToggle are left as they are, and each sprite is replaced only
    /// when its mirrored or normal counterpart is set, otherwise the current one stays.
    /// </summary>
    void setToggleMirror(Toggle toggle, bool mirror)
    {
        var toggle_mirror = toggle.gameObject.GetComponent<RightToolBarToggle>();
        if (toggle_mirror != null)
        {
            // SpriteState is a struct, so ss is a copy; the assignment after the branches is what
            // applies the edited highlighted and pressed sprites.
            var ss = toggle.spriteState;
            var background = toggle.transform.Find("Background").gameObject.GetComponent<Image>();
            var select = toggle.transform.Find("Background/Checkmark").gameObject.GetComponent<Image>();

            if (mirror)
            {
                if (toggle_mirror.sprHighlightedMirror != null)
                {
                    ss.highlightedSprite = toggle_mirror.sprHighlightedMirror;
                }
                if (toggle_mirror.sprPressedMirror != null)
                {
                    ss.pressedSprite = toggle_mirror.sprPressedMirror;
                }
                if (toggle_mirror.sprNormalMirror != null)
                {
                    background.sprite = toggle_mirror.sprNormalMirror;
                }
                if (toggle_mirror.sprSelectMirror != null)
                {
                    select.sprite = toggle_mirror.sprSelectMirror;
                }
            }
            else
            {
                if (toggle_mirror.sprHighlighted != null)
                {
                    ss.highlightedSprite = toggle_mirror.sprHighlighted;
                }
                if (toggle_mirror.sprPressed != null)
                {
                    ss.pressedSprite = toggle_mirror.sprPressed;
                }
                if (toggle_mirror.sprNormal != null)
                {
                    background.sprite = toggle_mirror.sprNormal;
                }
                if (toggle_mirror.sprSelect != null)
                {
                    select.sprite = toggle_mirror.sprSelect;
                }
            }

            toggle.spriteState = ss;
        }
    }

    /// <summary>
    /// Setting isOn fires the equipment branch of OnTogClick only if the toggle was off; the
    /// explicit colour, label and reparent calls cover a toggle that was already on, which requires
    /// equipmentWnd to be set.
    /// </summary>
    public void OpenInit()
    {
        toggleEquip.isOn = true;
        togEquipText.color = selectColor;
        
        TogEquipLabelBackImg.SetActive(true);
        OnTogClickEquipmentType(VLabEditor.Instance.Mirror);
    }
    
    //设置多语言
    protected override void Setlanguage()
    {
        // Each tab label is looked up by its string ID in the multi-language table.
        togEquipText.text = MultiLanguageManager.Instance.GetStringByID("Multi_QiCai");
        togStepText.text = MultiLanguageManager.Instance.GetStringByID("Multi_BuZou");
        togPointText.text = MultiLanguageManager.Instance.GetStringByID("Multi_KaoDian");
        togDataText.text = MultiLanguageManager.Instance.GetStringByID("Multi_ShuJu");
    }
}
}
