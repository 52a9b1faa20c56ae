/*
 * Window holding one flip button. Clicking it closes the current editor window and then asks the
 * editor to mirror the UI. SetMirror, required by IWndMirror, swaps the button's normal,
 * highlighted and pressed sprites between the plain set and the mirrored set.
 */
using UnityEngine;
using UnityEngine.UI;
using RalvoRo.UI;
using RalvoRo;

[VLabWnd(WndGroupType.Common, WndModelType.Hide)]
public class FlipWnd : VLabWndBase, IWndMirror
{
    public Button btnFlip;
    public Sprite sprNormal;
    public Sprite sprHighlighted;
    public Sprite sprPressed;
    public Sprite sprNormalMirror;
    public Sprite sprHighlightedMirror;
    public Sprite sprPressedMirror;

    private void Start()
    {
        btnFlip.onClick.AddListener(onClickBtnFlip);
    }

    private void onClickBtnFlip()
    {
        VLabEditor.Instance.CloseCurrentWnd();
        VLabEditor.Instance.MirrorUI();
    }

    public void SetMirror(bool mirror)
    {
        var img = btnFlip.GetComponent<Image>();
        // Button.spriteState is a struct, so it is copied, edited and assigned back at the end.
        // Without that final assignment the highlighted and pressed sprites would not change.
        var spriteState = btnFlip.spriteState;
        if (mirror)
        {
            img.sprite = sprNormalMirror;
            spriteState.highlightedSprite = sprHighlightedMirror;
            spriteState.pressedSprite = sprPressedMirror;
        }
        else
        {
            img.sprite = sprNormal;
            spriteState.highlightedSprite = sprHighlighted;
            spriteState.pressedSprite = sprPressed;
        }

        btnFlip.spriteState = spriteState;
    }
}
