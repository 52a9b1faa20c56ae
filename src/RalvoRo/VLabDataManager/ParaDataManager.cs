/*
 * Lookups go through GetLabObjJsonData, which maps the entity id to a guid and fetches the
 * element's live JsonData, and Member, which yields null for anything missing, so callers fall
 * back to null, false, true or an empty string. GetParams turns that JSON into typed parameter
 * objects, choosing each value parameter's class from its ParaType in ValueParaClass. Writes
 * change the same JsonData in place before the Lua object is called, so a later GetParams sees the
 * new value. Value edits are recorded with UndoRedoManager, whose undo and redo both call SetParam
 * again.
 */
using System;
using System.Collections.Generic;
using LitJson;
using RalvoRo.VLabElement;
using VLabObjectMgr;

namespace RalvoRo.VLabDataManager
{
    /// <summary>
    /// The elements' parameter store. An element's parameters, state and wire links are read from
    /// its JSON in the lab data, by the element's entity id, and changes are written there; what a
    /// change does in the simulation is left to the Lua object runtime, which is told of it.
    /// </summary>
    public class ParaDataManager : MonoSingleton<ParaDataManager>
    {
        public LabObjectParameter GetParams(string id)
        {
            // Member on a null element JSON is null too, so an unknown id and an element without a
            // LabObjectParameter block both give null here.
            JsonData json = Member(GetLabObjJsonData(id), "LabObjectParameter");
            if (json == null)
            {
                return null;
            }
            // The plain fields map straight across; the two arrays are then rebuilt separately,
            // because each item's class is chosen from its ParaType.
            LabObjectParameter para = JsonMapper.ToObject<LabObjectParameter>(json.ToJson());
            para.ValueParas = ReadValueParas(Member(json, "ValueParas"));
            para.OperateParas = ReadOperateParas(Member(json, "OperateParas"));
            return para;
        }

        /// <summary>
        /// Sets a parameter from {id, key, value}, a composite's part from {id, key, part key,
        /// value}, the checked options from {id, key, option...}, or works the operation {id, key}.
        /// A value change can be undone.
        /// </summary>
        public void SetParam(string[] para)
        {
            // para[0] is the entity id and para[1] the parameter key; the key is looked up among
            // both the value and the operate parameters.
            JsonData json = Member(GetLabObjJsonData(para[0]), "LabObjectParameter");
            JsonData valuePara = FindPara(Member(json, "ValueParas"), para[1]);
            JsonData operatePara = FindPara(Member(json, "OperateParas"), para[1]);
            // When both lists hold the key, the value parameter is the one changed.
            if (valuePara != null)
            {
                // SetValue returns the old values in the same layout as para, so undo is just
                // another SetParam call; e.g. {id, "temp", "30"} over a stored DisplayValue of 20
                // records the undo {id, "temp", "20"}.
                string[] undo = SetValue(valuePara, para);
                // Record is ignored while UndoRedoManager replays a step, so undoing through this
                // same method neither pushes a new step nor clears the redo stack.
                UndoRedoManager.Instance.Record(() => SetParam(undo), () => SetParam(para));
            }
            else if (operatePara == null)
            {
                // A key found in neither list changes nothing and reaches no Lua object.
                return;
            }
            else if ((int)operatePara["ParaType"] == (int)OperateParaType.Toggle)
            {
                // A toggle flips its stored state before Lua is told; a button operation stores
                // nothing and only reaches the call below. Neither kind of operation is recorded
                // for undo.
                operatePara["ParaState"] = !(bool)operatePara["ParaState"];
            }
            // The whole para array is passed on, so the Lua side gets the id, the key and any
            // values for value edits, toggles and buttons alike.
            VLabObjectMgrForLua.Instance.CallLabObject(para[0], "SetParam", para);
        }

        public bool GetElementState(string id)
        {
            LabObjectParameter para = GetParams(id);
            // An element without parameters, or whose JSON lacks LabObjectState, counts as
            // working, since that field defaults to true.
            return para == null || para.LabObjectState;
        }

        public string GetElementBrokenReason(string id)
        {
            JsonData reason = Member(GetLabObjJsonData(id), "BrokenReason");
            // A missing reason reads as an empty string, the same value FixElement writes.
            return reason != null ? reason.ToString() : string.Empty;
        }

        public void FixElement(string id)
        {
            JsonData json = GetLabObjJsonData(id);
            JsonData para = Member(json, "LabObjectParameter");
            // Without a parameter block nothing is written and Lua is not called.
            if (para == null)
            {
                return;
            }
            // The state flag and the reason are both reset, so afterwards GetElementState gives
            // true and GetElementBrokenReason an empty string.
            para["LabObjectState"] = true;
            json["BrokenReason"] = string.Empty;
            VLabObjectMgrForLua.Instance.CallLabObject(id, "FixElement");
        }

        public bool NeedReadingItem(string id)
        {
            JsonData need = Member(GetLabObjJsonData(id), "NeedReadingItem");
            // A missing flag reads as false.
            return need != null && (bool)need;
        }

        public bool NeedCustomItem(string id)
        {
            JsonData need = Member(GetLabObjJsonData(id), "NeedCustomItem");
            return need != null && (bool)need;
        }

        /// <summary>
        /// The nodes a wire is linked to, or null for an element that is no wire.
        /// </summary>
        public LineNodeData[] GetLineLeaps(string id)
        {
            JsonData leaps = Member(GetLabObjJsonData(id), "LineLeaps");
            // The array is converted through its JSON text into new objects, so editing them does
            // not touch the stored links.
            return leaps != null ? JsonMapper.ToObject<LineNodeData[]>(leaps.ToJson()) : null;
        }

        /// <summary>
        /// The wires linked to a node, or null for an element that is no node.
        /// </summary>
        public string[] GetLinkLines(string id)
        {
            JsonData lines = Member(GetLabObjJsonData(id), "LinkLines");
            return lines != null ? JsonMapper.ToObject<string[]>(lines.ToJson()) : null;
        }

        public void BreakLineLinks(string lineId)
        {
            // Each node linked to the wire is unlinked in turn; the array is a copy, so entries
            // removed from the stored LineLeaps during the loop do not disturb it.
            LineNodeData[] leaps = GetLineLeaps(lineId);
            if (leaps != null)
            {
                foreach (LineNodeData leap in leaps)
                {
                    BreakLineNodeLink(lineId, leap.id);
                }
            }
        }

        public void BreakLeapLinkLine(string leapId, string lineId)
        {
            // Only the argument order differs from BreakLineNodeLink.
            BreakLineNodeLink(lineId, leapId);
        }

        /// <summary>
        /// Unlinks a wire and a node on both sides.
        /// </summary>
        public void BreakLineNodeLink(string lineId, string nodeId)
        {
            // The JSON on both sides is edited first, then both Lua objects are told, each given
            // the other's id; a missing list or element is skipped in the JSON, but its Lua call
            // is still made.
            RemoveAll(Member(GetLabObjJsonData(lineId), "LineLeaps"), leap => leap["id"].ToString() == nodeId);
            RemoveAll(Member(GetLabObjJsonData(nodeId), "LinkLines"), line => line.ToString() == lineId);
            VLabObjectMgrForLua.Instance.CallLabObject(lineId, "BreakLineNodeLink", nodeId);
            VLabObjectMgrForLua.Instance.CallLabObject(nodeId, "BreakLineNodeLink", lineId);
        }

        public void HighlightLine(string lineId, bool isHighlight)
        {
            VLabObjectMgrForLua.Instance.Call("HighlightLine", lineId, isHighlight);
        }

        public void LabObjPosUpdated(string id, float[] pos)
        {
            // pos must hold at least three values, taken as x, y and z.
            VLabObjectMgrForLua.Instance.CallLabObject(id, "LabObjPosUpdated", pos[0], pos[1], pos[2]);
        }

        public void OnClickUI()
        {
            VLabObjectMgrForLua.Instance.Call("OnClickUI");
        }

        public void ResetCameraView()
        {
            VLabObjectMgrForLua.Instance.Call("ResetCameraView");
        }

        /// <summary>
        /// The JSON of the element with that entity id, or null.
        /// </summary>
        internal static JsonData GetLabObjJsonData(string id)
        {
            // Null or empty ids return null before any guid lookup.
            if (string.IsNullOrEmpty(id))
            {
                return null;
            }
            return LabObjectManager.Instance.GetLabObjJsonDataByID(MonoSingleton<LabObjectIdManager>.Instance.GetGuid(id));
        }

        internal static JsonData Member(JsonData json, string key)
        {
            // Null for a null input, for a non-object such as an array or scalar, and for a
            // missing key; every reader in this class relies on this to chain lookups.
            return json != null && json.IsObject && json.ContainsKey(key) ? json[key] : null;
        }

        private static JsonData FindPara(JsonData paras, string key)
        {
            if (paras != null && paras.IsArray)
            {
                for (int i = 0; i < paras.Count; i++)
                {
                    // The first item whose ParaKey matches is returned, so a later item with the
                    // same key is never reached.
                    if (paras[i]["ParaKey"].ToString() == key)
                    {
                        return paras[i];
                    }
                }
            }
            return null;
        }

        private static void RemoveAll(JsonData list, Predicate<JsonData> match)
        {
            if (list == null || !list.IsArray)
            {
                return;
            }
            // Runs backwards so that a removal does not shift the indexes still to be checked;
            // e.g. with matches at 1 and 2 in a list of 4, index 2 goes first, then 1.
            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (match(list[i]))
                {
                    ((System.Collections.IList)list).RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Writes the values of para into the parameter and gives back the para that restores it.
        /// </summary>
        private static string[] SetValue(JsonData valuePara, string[] para)
        {
            Type type = ValueParaClass(valuePara);
            if (type == typeof(CompositeValuePara))
            {
                // For a composite, para[2] names the part and para[3] is its new value; the part's
                // own ParaType picks how the value is converted, not the composite's.
                JsonData part = FindPara(valuePara["DisplayValue"], para[2]);
                // The undo array is {id, key, part key, old value}, the four-item layout SetParam
                // takes for a composite.
                string[] undo = { para[0], para[1], para[2], part["DisplayValue"].ToString() };
                part["DisplayValue"] = ToJsonValue(ValueParaClass(part), para[3]);
                return undo;
            }
            if (type == typeof(CheckValuePara))
            {
                // The undo array is the id and key followed by every option checked before, e.g.
                // {id, key, "a", "c"}.
                List<string> undo = new List<string> { para[0], para[1] };
                undo.AddRange(JsonMapper.ToObject<string[]>(valuePara["DisplayValue"].ToJson()));
                // Everything from para[2] on becomes the new checked list; {id, key} alone leaves
                // it an empty array.
                valuePara["DisplayValue"] = JsonMapper.ToObject(JsonMapper.ToJson(para[2..]));
                return undo.ToArray();
            }
            // Any other kind takes para[2] as its single value.
            string[] old = { para[0], para[1], valuePara["DisplayValue"].ToString() };
            valuePara["DisplayValue"] = ToJsonValue(type, para[2]);
            return old;
        }

        private static JsonData ToJsonValue(Type type, string value)
        {
            // Integer kinds need text that int.Parse accepts, float kinds text that double.Parse
            // accepts; label and radio values are stored as the string given.
            if (type == typeof(IntValuePara))
            {
                return new JsonData(int.Parse(value));
            }
            if (type == typeof(FloatValuePara))
            {
                return new JsonData(double.Parse(value));
            }
            return new JsonData(value);
        }

        private static ValuePara[] ReadValueParas(JsonData list)
        {
            if (list == null || !list.IsArray)
            {
                return null;
            }
            ValuePara[] paras = new ValuePara[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                // Each item is mapped to the class its ParaType picks; a composite's DisplayValue,
                // an array of parts, is rebuilt by this same method, so nested parts get their own
                // classes too.
                paras[i] = (ValuePara)JsonMapper.ToObject(list[i].ToJson(), ValueParaClass(list[i]));
                CompositeValuePara composite = paras[i] as CompositeValuePara;
                if (composite != null)
                {
                    composite.DisplayValue = ReadValueParas(list[i]["DisplayValue"]);
                }
            }
            return paras;
        }

        private static OperatePara[] ReadOperateParas(JsonData list)
        {
            if (list == null || !list.IsArray)
            {
                return null;
            }
            OperatePara[] paras = new OperatePara[list.Count];
            for (int i = 0; i < list.Count; i++)
            {
                // Only Toggle maps to ToggleOperatePara; any other ParaType value becomes a
                // button.
                Type type = (int)list[i]["ParaType"] == (int)OperateParaType.Toggle ? typeof(ToggleOperatePara) : typeof(ButtonOperatePara);
                paras[i] = (OperatePara)JsonMapper.ToObject(list[i].ToJson(), type);
            }
            return paras;
        }

        private static Type ValueParaClass(JsonData para)
        {
            // Kinds not listed (Percent, Temprature, Slider, Float, FloatWithUnit) fall through to
            // FloatValuePara, as does any number outside the enum.
            switch ((ValueParaType)(int)para["ParaType"])
            {
                case ValueParaType.Double:
                    return typeof(LabelValuePara);
                case ValueParaType.Integer:
                case ValueParaType.Int:
                    return typeof(IntValuePara);
                case ValueParaType.Dropdown:
                case ValueParaType.Radio:
                case ValueParaType.Enum:
                    return typeof(RadioValuePara);
                case ValueParaType.Checkbox:
                    return typeof(CheckValuePara);
                case ValueParaType.Composite:
                    return typeof(CompositeValuePara);
                default:
                    return typeof(FloatValuePara);
            }
        }
    }
}
