/*
 * Base for a parameter row. InitItem stores the para and runs InitOthers, InitName and InitValue
 * in that order, but only when the para is not null. BindEvent runs on every call. The width of
 * the name label is returned for layout, and subclasses report edits through SetValue to
 * ValueChange.
 */
using RalvoRo.VLabDataManager;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace RalvoRo
{
    public abstract class LabElementSetBaseItem : MonoBehaviour
    {
        [SerializeField]
        private Text _TxtName;
        public UnityAction<string[]> ValueChange;
        protected string _PostName;
        protected ValuePara _Para;

        public string Name
        {
            get { return _TxtName.text; }
            set
            {
                // Ensures a full-width colon. "Mass:" becomes "Mass：", and "Mass" becomes "Mass：".
                // A colon in the middle is replaced in place, so "a:b" becomes "a：b" with nothing
                // appended.
                if (value.Contains(":"))
                {
                    _TxtName.text = value.Replace(':', '：');
                }
                else if (!value.Contains("："))
                {
                    _TxtName.text = value + "：";
                }
                else _TxtName.text = value;
            }
        }


        public float InitItem(ValuePara para)
        {
            if (para != null)
            {
                _Para = para;
                InitOthers();
                InitName();
                InitValue();
            }

            BindEvent();
            // The preferred width reflects the name text that was just set.
            return _TxtName.preferredWidth;
        }


        protected virtual void InitName()
        {
            Name = _Para.ParaName ?? string.Empty;
            _PostName = _Para.ParaUnit ?? string.Empty;
        }

        protected virtual void InitOthers()
        {
        }

        protected virtual void BindEvent()
        {
        }

        /// <summary>
        /// The rect width is truncated to an int.
        /// </summary>
        public virtual int GetWidth()
        {
            return (int) (transform as RectTransform).rect.width;
        }

        public void SetValue(string[] value)
        {
            if (ValueChange != null)
            {
                ValueChange(value);
            }
        }

        protected abstract void InitValue();
    }
}
