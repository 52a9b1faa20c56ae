/*
 * Sets a button's label. Names longer than six characters are cut to five characters plus "...".
 * After two end-of-frame waits, a LabObjShowNameControl is attached to the label and given the
 * full name. Awake finds the button and its Text child, so UpdateData depends on Awake having run.
 * Each UpdateData call first removes any name control left from an earlier call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using RalvoRo;

public class LabObjClickItemSpecial : MonoBehaviour
{
    public Button btn;
    public Text txtButton;

    /// <summary>
    /// Names with more characters than this are cut. For example, "Beakers01" (9 characters)
    /// becomes "Beake" + "..." = "Beake...".
    /// </summary>
    private const int CMaxTextLen = 6;

    void Awake()
    {
        if (null == btn)
        {
            btn = transform.Find("Button").GetComponent<Button>();
        }
        btn.onClick.AddListener(onClickButton);

        if(null == txtButton)
        {
            txtButton = btn.GetComponentInChildren<Text>();
        }
    }
    
    private void onClickButton()
    {
    }

    public void UpdateData(string btnName)
    {
        LabObjShowNameControl tmpcontrol = txtButton.gameObject.GetComponent<LabObjShowNameControl>();
        // An earlier long name may have left a control on the label. It gets a pointer-exit call
        // before it is destroyed, so at most one control is attached at a time.
        if ((bool)tmpcontrol)
        {
            tmpcontrol.OnPointerExit(null);
            GameObject.Destroy(tmpcontrol);
        }

        int maxCharactersCount = CMaxTextLen;
        if ((int)btnName.Length > maxCharactersCount)
        {
            string strAppend = "...";
            string tmpname = btnName.Substring(0, maxCharactersCount - 1) + strAppend;
            txtButton.text = tmpname;
            // Unity cannot start a coroutine on an inactive object. If this one is inactive, the
            // label stays cut and no full-name control is added.
            if (isActiveAndEnabled)
            {
                GameObject tmpgo = txtButton.gameObject;
                StartCoroutine(cAddLabObjShowNameControl(tmpgo, maxCharactersCount, btnName));
            }
        }
        else
        {
            txtButton.text = btnName;
        }

    }

    /// <summary>
    /// Waits for two frame ends, then attaches the control with the cut length, the full name and a
    /// zero offset.
    /// </summary>
    IEnumerator cAddLabObjShowNameControl(GameObject go, int len, string name)
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        LabObjShowNameControl control = go.AddComponent<LabObjShowNameControl>();
        if((bool)control)
        {
            control.strLength = len;
            control.acturalName = name;
            control.offset = Vector2.zero;
        }
    }
}
