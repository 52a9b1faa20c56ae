/*
 * Drives the motion-trail settings window, where the user picks a trail type (full line, dotted
 * line or shadow), a colour for line trails, or a time interval for shadow trails. Each choice is
 * written into the shared TrajactoryData held by LabModelInstance and then broadcast as the
 * "ShowMotionTrail" UI message, and most choices are also logged through VellaVel.AddEvent.
 * InitWnd caches the label Text components and reads the stored type, and Setlanguage fills in the
 * labels. Start syncs the toggles to the stored data and wires the listeners. ReshShow switches
 * which option group is visible and highlights the chosen type label.
 */
using RalvoRo;
using RalvoRo.UI;
using UnityEngine;
using UnityEngine.UI;

[VLabWnd(WndGroupType.Calculation, WndModelType.Hold)]
public class TrajactorytypeControl : VLabWndBase
{
    /// <summary>
    /// stepTime is kept between 0.1 and 5, and the reduce and add buttons change it in steps of
    /// 0.1.
    /// </summary>
    private float minvalue = 0.1f;
    private float maxValue = 5f;
    private float stepValue = 0.1f;

    [SerializeField]
    TogEvent fulllineTogEvent;
    [SerializeField]
    TogEvent dotlineTogEvent;
    [SerializeField]
    TogEvent shadowTogEvent;

    [SerializeField]
    Text ShowText;

    [SerializeField]
    Button CloseBtn;

    [SerializeField]
    GameObject ShowColorGroup;

    [SerializeField]
    GameObject showTimeGroup;

    [SerializeField]
    Button reduceBtn;

    [SerializeField]
    Button addBtn;

    [SerializeField]
    Text ShowTimeText;

    [SerializeField]
    Toggle redTog;
    [SerializeField]
    Toggle blackTog;
    [SerializeField]
    Toggle blueTog;
    [SerializeField]
    Toggle greenTog;
    [SerializeField]
    Toggle orangeTog;
    [SerializeField]
    Toggle yellowTog;

    /// <summary>
    /// Holds the type last handled by LineTogValueChange. InitWnd first reads it from the stored
    /// settings, and Setlanguage uses it to choose the interval label text.
    /// </summary>
    LabModel_2_0_0.TrajactoryType curTrajactoryType;

    /// <summary>
    /// Label colour of the selected trail type. norcolor is used for the two unselected types.
    /// </summary>
    Color clickcolor = new Color(1, 0.9137255f, 0, 1);
    Color norcolor = new Color(0.92156863f, 0.8862745f, 0.78039217f, 1f);

    /// <summary>
    /// Text components cached by InitWnd for Setlanguage. They are found by child name, so renaming
    /// those children makes InitWnd fail.
    /// </summary>
    Text trajactoryTypeTxt;
    Text timeIntervalTxt;
    Text fullLineTxt;
    Text dotTxt;
    Text shadowTxt;
    Text titleTxt;
 
    
    void Start()
    {
        // Closing only deactivates the GameObject. The listeners added here stay registered.
        CloseBtn.onClick.AddListener(() => {
            gameObject.SetActive(false);
        });

        // The colour toggles are restored here, before their onValueChanged listeners are added
        // below. Because of this order, restoring the stored colour does not re-send
        // ShowMotionTrail or log a colour event.
        ReshColorShow();
        ReshTimeShow();
        // Each TogEvent carries its trail type as a boxed int in callback, and LineTogValueChange
        // reads it back from index 0.
        fulllineTogEvent.callback = new object[] { (int)LabModel_2_0_0.TrajactoryType.FulllLnie };
        fulllineTogEvent.onPointEvent += LineTogValueChange;

        dotlineTogEvent.callback = new object[] { (int)LabModel_2_0_0.TrajactoryType.DotLine };
        dotlineTogEvent.onPointEvent += LineTogValueChange;

        shadowTogEvent.callback = new object[] { (int)LabModel_2_0_0.TrajactoryType.Shadow };
        shadowTogEvent.onPointEvent += LineTogValueChange;

        redTog.onValueChanged.AddListener((value)=> {
            ColorTogValueChange(LabModel_2_0_0.MotionTrailColor.Red, value);
        });
        blackTog.onValueChanged.AddListener((value) => {
            ColorTogValueChange(LabModel_2_0_0.MotionTrailColor.Black, value);
        });
        blueTog.onValueChanged.AddListener((value) => {
            ColorTogValueChange(LabModel_2_0_0.MotionTrailColor.Blue, value);
        });
        greenTog.onValueChanged.AddListener((value) => {
            ColorTogValueChange(LabModel_2_0_0.MotionTrailColor.Green, value);
        });
        orangeTog.onValueChanged.AddListener((value) => {
            ColorTogValueChange(LabModel_2_0_0.MotionTrailColor.Orange, value);
        });
        yellowTog.onValueChanged.AddListener((value) => {
            ColorTogValueChange(LabModel_2_0_0.MotionTrailColor.Yellow, value);
        });

        reduceBtn.onClick.AddListener(() =>{
            TrajactoryValueChange(TraJactorytypeControlType.redue);
        });

        addBtn.onClick.AddListener(() =>
        {
            TrajactoryValueChange(TraJactorytypeControlType.add);
        });

        // Turns on the toggle that matches the stored type. A type not listed in this switch
        // leaves all three toggles as they are.
        switch (curTrajactoryType)
        {
            case LabModel_2_0_0.TrajactoryType.DotLine:
                dotlineTogEvent.tog.isOn = true;
                break;
            case LabModel_2_0_0.TrajactoryType.FulllLnie:
                fulllineTogEvent.tog.isOn = true;
                break;
            case LabModel_2_0_0.TrajactoryType.Shadow:
                shadowTogEvent.tog.isOn = true;
                break;
        }
        // Called directly so that the stored type is re-broadcast and ReshShow sets the visible
        // group and label colours, whether or not a toggle event fired.
        LineTogValueChange(new object[] { (int)curTrajactoryType }, true);
    }

    protected override void InitWnd()
    {
        titleTxt = transform.Find("TitleText").GetComponent<Text>();
        trajactoryTypeTxt = transform.Find("Text (3)").GetComponent<Text>();
        timeIntervalTxt = transform.Find("ShowText").GetComponent<Text>();
        fullLineTxt = fulllineTogEvent.transform.Find("Label").GetComponent<Text>();
        dotTxt = dotlineTogEvent.transform.Find("Label").GetComponent<Text>();
        shadowTxt = shadowTogEvent.transform.Find("Label").GetComponent<Text>();

        // Start uses the type read here to pick the initial toggle.
        curTrajactoryType = LabModelInstance.Instance.settingModelInstance.TrajactoryData.type;
    }

    protected override void Setlanguage()
    {
    
        titleTxt.text = MultiLanguage.MultiLanguageManager.Instance.GetStringByID("Multi_GuiJiYanSe");
        trajactoryTypeTxt.text = MultiLanguage.MultiLanguageManager.Instance.GetStringByID("Multi_GuiJiLeiXing");
        shadowTxt.text = MultiLanguage.MultiLanguageManager.Instance.GetStringByID("Multi_XuYing");
        fullLineTxt.text = MultiLanguage.MultiLanguageManager.Instance.GetStringByID("Multi_ShiXian");
        dotTxt.text = MultiLanguage.MultiLanguageManager.Instance.GetStringByID("Multi_XuXian");
        // Shadow trails get the time-interval caption, and both line types get the colour caption.
        if (curTrajactoryType == LabModel_2_0_0.TrajactoryType.Shadow)
            timeIntervalTxt.text =MultiLanguage.MultiLanguageManager.Instance.GetStringByID("Multi_ShiJianJianGe");
        else
        timeIntervalTxt.text = MultiLanguage.MultiLanguageManager.Instance.GetStringByID("Multi_GuiJiYanSe");

      
    }


    /// <summary>
    /// Displays the stored stepTime without changing it.
    /// </summary>
    private void ReshTimeShow()
    {
        ShowTimeText.text = "" + LabModelInstance.Instance.settingModelInstance.TrajactoryData.stepTime;
    }

    /// <summary>
    /// Each press moves stepTime by 0.1 and then clamps it to the range. For example, from 0.15 a
    /// reduce gives 0.05, which is clamped to 0.1; from 4.95 an add gives 5.05, which is clamped to
    /// 5.
    /// </summary>
    private void TrajactoryValueChange(TraJactorytypeControlType traJactorytypeControlType)
    {
        switch (traJactorytypeControlType)
        {
            case TraJactorytypeControlType.redue:
                // When stepTime is already at or below the minimum, the method returns before the
                // message, the text refresh and the logged event, so nothing visible changes.
                if (LabModelInstance.Instance.settingModelInstance.TrajactoryData.stepTime <= minvalue)
                    return;
                var revalue = LabModelInstance.Instance.settingModelInstance.TrajactoryData.stepTime - stepValue;
                LabModelInstance.Instance.settingModelInstance.TrajactoryData.stepTime = Mathf.Clamp(revalue, minvalue, maxValue);
                VLabMsgUtil.SendMsgUI("ShowMotionTrail", LabModelInstance.Instance.settingModelInstance.TrajactoryData);
                break;
            case TraJactorytypeControlType.add:
                // When stepTime is already at the maximum, the method returns early in the same
                // way as the reduce case.
                if (LabModelInstance.Instance.settingModelInstance.TrajactoryData.stepTime >= maxValue)
                    return;
                var addvalue = LabModelInstance.Instance.settingModelInstance.TrajactoryData.stepTime + stepValue;
                LabModelInstance.Instance.settingModelInstance.TrajactoryData.stepTime = Mathf.Clamp(addvalue, minvalue, maxValue);
                VLabMsgUtil.SendMsgUI("ShowMotionTrail", LabModelInstance.Instance.settingModelInstance.TrajactoryData);
                break;
            default:
                break;

        }
        // Reached after either button changes the value, and also for any other parameter value,
        // which changes nothing. The current value is displayed and logged.
        ShowTimeText.text = "" + LabModelInstance.Instance.settingModelInstance.TrajactoryData.stepTime;
        VellaVel.AddEvent("playbackmode001003003001001", LabModelInstance.Instance.settingModelInstance.TrajactoryData.stepTime.ToString());
    }

    /// <summary>
    /// Only the "on" event stores the type and broadcasts it. The "off" event just resets its own
    /// label to the normal colour.
    /// </summary>
    private void LineTogValueChange(object[] trajactoryType, bool value)
    {
        LabModel_2_0_0.TrajactoryType TrajactoryType = (LabModel_2_0_0.TrajactoryType)trajactoryType[0];

        if (value)
        {
            // The shared settings are written first, so the data sent with ShowMotionTrail already
            // carries the new type.
            LabModelInstance.Instance.settingModelInstance.TrajactoryData.type = TrajactoryType;

            VLabMsgUtil.SendMsgUI("ShowMotionTrail", LabModelInstance.Instance.settingModelInstance.TrajactoryData);

            ReshShow(TrajactoryType);
        }
        else
        {

            // On an off event only the label colour is reset, and nothing is broadcast.
            switch (TrajactoryType)
            {

                case LabModel_2_0_0.TrajactoryType.DotLine:
                    dotlineTogEvent.text.color = norcolor;
                    break;
                case LabModel_2_0_0.TrajactoryType.FulllLnie:
                    fulllineTogEvent.text.color = norcolor;
                    break;
                case LabModel_2_0_0.TrajactoryType.Shadow:
                    shadowTogEvent.text.color = norcolor;
                    break;
                default:

                    break;

            }

        }
        // This runs for both on and off events. After an off event it therefore holds the type
        // that was just turned off, until the next on event.
        curTrajactoryType = TrajactoryType;
    }

    private void ColorTogValueChange(LabModel_2_0_0.MotionTrailColor motionTrailColor,bool value)
    {

        // Off events are ignored. Only the toggle that turns on stores its colour, broadcasts it
        // and logs it.
        if (value)
        {
            LabModelInstance.Instance.settingModelInstance.TrajactoryData.colorType = motionTrailColor;

            VLabMsgUtil.SendMsgUI("ShowMotionTrail", LabModelInstance.Instance.settingModelInstance.TrajactoryData);
            VellaVel.AddEvent("playbackmode001003003002001", motionTrailColor.ToString());
        }
     
    }

    public void ReshShow(LabModel_2_0_0.TrajactoryType trajactoryType)
    {
        // Line types show the colour group and hide the time group, and shadow does the reverse.
        // The chosen label gets clickcolor, the other two get norcolor, and an event ID specific
        // to the type is logged. Any other value changes nothing.
        switch (trajactoryType)
        {
            case LabModel_2_0_0.TrajactoryType.FulllLnie:
                ShowColorGroup.SetActive(true);
                showTimeGroup.SetActive(false);
                ShowText.text = MultiLanguage.MultiLanguageManager.Instance.GetStringByID("Multi_GuiJiYanSe");
                fulllineTogEvent.text.color = clickcolor;
                dotlineTogEvent.text.color = norcolor;
                shadowTogEvent.text.color = norcolor;
                VellaVel.AddEvent("playbackmode001003003001");
                break;
            case LabModel_2_0_0.TrajactoryType.DotLine:
                ShowColorGroup.SetActive(true);
                showTimeGroup.SetActive(false);
                ShowText.text = MultiLanguage.MultiLanguageManager.Instance.GetStringByID("Multi_GuiJiYanSe");
                fulllineTogEvent.text.color = norcolor;
                dotlineTogEvent.text.color = clickcolor;
                shadowTogEvent.text.color = norcolor;
                VellaVel.AddEvent("playbackmode001003003002");
                break;
            case LabModel_2_0_0.TrajactoryType.Shadow:
                ShowColorGroup.SetActive(false);
                showTimeGroup.SetActive(true);
                ShowText.text = MultiLanguage.MultiLanguageManager.Instance.GetStringByID("Multi_ShiJianJianGe");
                fulllineTogEvent.text.color = norcolor;
                dotlineTogEvent.text.color = norcolor;
                shadowTogEvent.text.color = clickcolor;
                VellaVel.AddEvent("playbackmode001003003003");
                break;
            default:
                break;
        }
    }

    public void ReshColorShow()
    {
        // Turns on the toggle for the stored colour. A colour not listed here leaves the toggles
        // unchanged.
        switch (LabModelInstance.Instance.settingModelInstance.TrajactoryData.colorType)
        {
            case LabModel_2_0_0.MotionTrailColor.Red:
                redTog.isOn = true;
                break;
            case LabModel_2_0_0.MotionTrailColor.Black:
                blackTog.isOn = true;
                break;
            case LabModel_2_0_0.MotionTrailColor.Blue:
                blueTog.isOn = true;
                break;
            case LabModel_2_0_0.MotionTrailColor.Green:
                greenTog.isOn = true;
                break;
            case LabModel_2_0_0.MotionTrailColor.Orange:
                orangeTog.isOn = true;
                break;
            case LabModel_2_0_0.MotionTrailColor.Yellow:
                yellowTog.isOn = true;
                break;
            default:
                break;
        }
    }


}
