/*
 * Holds a normal, highlighted, pressed and selected sprite, plus a mirrored copy of each, all set
 * as public fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class RightToolBarToggle : MonoBehaviour
{
	// 所有者的Toggle一起维护这些贴图
	public Sprite sprNormal;
	public Sprite sprHighlighted;
	public Sprite sprPressed;
	public Sprite sprSelect;

	public Sprite sprNormalMirror;
	public Sprite sprHighlightedMirror;
	public Sprite sprPressedMirror;
	public Sprite sprSelectMirror;
}
