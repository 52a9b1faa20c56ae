/*
 * Creates lab objects in the scene from equipment templates and remembers which template each
 * created object came from. The CreateLabObject overload taking a type and template key builds
 * equipment data from the template and hands it to the overload taking EquipObjectData. That
 * overload registers the data in the equipment model, resets the stored transform, marks the Lua
 * data as drag-created and asks VLabObjectMgrForLua to create the object. CreateDrugLabObject
 * follows the same steps inline and also embeds the drug data. Successful creations from these
 * paths are recorded in the LabEquipmentListDataManger singleton as created key to template key.
 */
using System.Collections.Generic;

using UnityEngine;

using LabFramework;
using LabModel_2_0_0;
using VLabObjectMgr;
using VLabObject;
using LabConfig;
using Tomato.HotFix;
using Tomato.Modularized;
using Tomato.VirtualLBWrapper.LabData;
using Tomato.VirtualLBWrapper.SceneManagement;
using Tomato.VirtualLBWrapper.DataCollection;
using LitJson;

namespace RalvoRo
{
    //实验娄册预制体数据管理器
    public class LabEquipmentListDataManger : MonoSingleton<LabEquipmentListDataManger>
    {
        //实验娄册父节点
        private Dictionary<string, string> _labEquipmentDict = new Dictionary<string, string>();

        /// <summary>
        /// The first mapping for an id wins; a duplicate id is ignored rather than overwritten.
        /// </summary>
        public void AddItem(string id, string itemId)
        {
            if (_labEquipmentDict.ContainsKey(id) == false)
            {
                _labEquipmentDict.Add(id, itemId);
            }
        }

        /// <summary>
        /// Returns null when the id is absent; GetLabEquipmentByID behaves the same way.
        /// </summary>
        public string GetItem(string id)
        {
            string item = null;
            _labEquipmentDict.TryGetValue(id, out item);
            return item;
        }

        /// <summary>
        /// Removing an id that is not present does nothing.
        /// </summary>
        public void RemoveItem(string id)
        {
            if (_labEquipmentDict.ContainsKey(id) == true)
            {
                _labEquipmentDict.Remove(id);
            }
        }

        public void ResetLabObjDict()
        {
            _labEquipmentDict.Clear();
        }

        /// <summary>
        /// Unlike AddItem this overwrites an existing mapping.
        /// </summary>
        public void ReplaceLabEquipment(string id, string itemId)
        {
            _labEquipmentDict[id] = itemId;
        }

        public string GetLabEquipmentByID(string id)
        {
            string itemId;
            _labEquipmentDict.TryGetValue(id, out itemId);
            return itemId;
        }
    }

    //实验设备列表数据管理器
    public class EquipmentListDataControl
    {
        //拖动的实例GUID
        public static string draggingGUID = string.Empty;

        //创建实验对象,以模版数据
        //--1.5使用
        public static string CreateLabObject(int labObjType, string key, bool isDisplay = false, bool isDragging = true)
        {
            var equipTemplateInstance = LabModelInstance.Instance.sceneModelInstance.equipmentTemplateModelInstance.GetEquipTemplateInstance(key);

            EquipObjectData labObjData = ZalleRa.CreateEquipObjectDataByEquipTemplate(equipTemplateInstance, labObjType.ToString());
            // Both failure results of the inner call, null and empty string, skip the mapping and
            // template link and are returned unchanged.
            string newKey = CreateLabObject(labObjData, key, EquipObjectType.GameObjectTemplate, isDisplay, isDragging);

            if (!string.IsNullOrEmpty(newKey))
            {
                LabEquipmentListDataManger.Instance.AddItem(newKey , key);

                // Looked up again by GUID to attach the template instance the data was built from.
                EquipObjectInstance eoi = LabModelInstance.Instance.sceneModelInstance.equipObjectModelInstance.GetEquipObjectInstance(labObjData.equipData.GUID);
                if (null != eoi)
                    eoi.EquipTemplateInstance = equipTemplateInstance;
            }
            return newKey;
        }

        //创建实验对象,以实验设备数据
        //--1.6使用
        public static string CreateLabObject(EquipObjectData data, string key, EquipObjectType equipObjectType, bool isDisplay = false, bool isDragging = true)
        {
            //更新数据
            LabModelInstance.Instance.sceneModelInstance.equipObjectModelInstance.UpdateLibDataByLabObj(
                data, 
                "EquipToScene", 
                data.equipData.GUID);

            //获取实验对象的完整数据
            EquipObjectInstance eoi = LabModelInstance.Instance.sceneModelInstance.equipObjectModelInstance.
                GetEquipObjectInstance(data.equipData.GUID);
            // Returns string.Empty when no instance is found after registration, null when
            // VLabObjectMgrForLua returns no key, and otherwise the new key. This overload does
            // not record the template mapping itself.
            if (eoi != null)
            {
                eoi.EquipObjectType = equipObjectType;

                // The JsonData is edited and assigned back before creation, so the manager
                // receives the reset transform and the Lua flags.
                LitJson.JsonData jsonData = eoi.equipInstance.commonJsonDataInstance.JsonData;
                //初始化坐标位置
                if (jsonData.ContainsKey("TransformInfo"))
                {
                    ResetLabObjTransform(jsonData);
                }

                // Existing Lua data only gains DragCreate; NewCreate is set only when the Lua data
                // is created here.
                if (jsonData.ContainsKey("LuaData"))
                {
                    jsonData["LuaData"]["DragCreate"] = true;
                }
                else
                {
                    LitJson.JsonData luaData = new LitJson.JsonData();
                    luaData["NewCreate"] = true;
                    luaData["DragCreate"] = true;
                    jsonData["LuaData"] = luaData;
                }

                eoi.equipInstance.commonJsonDataInstance.JsonData = jsonData;

                //调用创建实验对象
                if (isDragging)
                    draggingGUID = data.equipData.GUID;
                // When isDragging is set, draggingGUID is assigned before this call and holds the
                // GUID of the most recent dragged creation.
                string newKey =  VLabObjectMgr.VLabObjectMgrForLua.Instance.CreateLabObject(data.equipData.GUID,
                data.equipData.itemData.labObjType, key, jsonData, isDisplay);
                if (string.IsNullOrEmpty(newKey))
                    return null;
                return newKey;
            }
            else
                return string.Empty;
        }

        /// <summary>
        /// 创建液体实验对象
        /// </summary>
        /// <param name="key">装备id</param>
        /// <param name="drug">药品数据</param>
        /// <returns></returns>
        public static string CreateDrugLabObject(int labObjType, string key, DrugData drug, bool isDisplay = false)
{
    // Same sequence as the data overload, but the data is built from the template here, and the
    // mapping and template link are recorded only after a non-empty key comes back.
    var equipTemplateInstance = LabModelInstance.Instance.sceneModelInstance.equipmentTemplateModelInstance.
                                                    GetEquipTemplateInstance(key);
    //实验对象数据
    EquipObjectData labObjData = ZalleRa.CreateEquipObjectDataByEquipTemplate(equipTemplateInstance,
                                                labObjType.ToString());

    //更新数据
    LabModelInstance.Instance.sceneModelInstance.equipObjectModelInstance.UpdateLibDataByLabObj(
        labObjData,
        "EquipToScene",
        labObjData.equipData.GUID);

    //获取实验对象的完整数据
    EquipObjectInstance eoi = LabModelInstance.Instance.sceneModelInstance.equipObjectModelInstance.
        GetEquipObjectInstance(labObjData.equipData.GUID);
    if (eoi != null)
    {
        LitJson.JsonData jsonData = eoi.equipInstance.commonJsonDataInstance.JsonData;
        //初始化坐标位置
        if (jsonData.ContainsKey("TransformInfo"))
        {
            ResetLabObjTransform(jsonData);
        }

        //LuaData
        if (jsonData.ContainsKey("LuaData"))
        {
            jsonData["LuaData"]["DragCreate"] = "true";
            // The drug is stored as JSON text, not as a nested object, so readers of DrugData must
            // parse it again.
            jsonData["LuaData"]["DrugData"] = LitJson.JsonMapper.ToJson(drug);
        }
        else
        {
            LitJson.JsonData luaData = new LitJson.JsonData();
            luaData["NewCreate"] = true;
            luaData["DragCreate"] = true;
            luaData["DrugData"] = LitJson.JsonMapper.ToJson(drug);
            jsonData["LuaData"] = luaData;
        }

        eoi.equipInstance.commonJsonDataInstance.JsonData = jsonData;
        //调用创建实验对象 1.6版本
        string newKey = VLabObjectMgr.VLabObjectMgrForLua.Instance.CreateLabObject(labObjData.equipData.GUID,
        labObjType, key, jsonData, isDisplay);
        if (string.IsNullOrEmpty(newKey))
            return null;

        LabEquipmentListDataManger.Instance.AddItem(newKey, key);
        eoi.EquipTemplateInstance = equipTemplateInstance;
        return newKey;
    }
    else
        return string.Empty;
}
        //初始化实验对象
        private static void ResetLabObjTransform(LitJson.JsonData jsonData)
        {
            // Requires TransformInfo to exist, which both callers check with ContainsKey first.
            // Position is reset to the origin.
            LitJson.JsonData transformInfoData = jsonData["TransformInfo"];
            transformInfoData["PositionX"] = 0;
            transformInfoData["PositionY"] = 0;
            transformInfoData["PositionZ"] = 0;
            // Scale becomes 1; rotation becomes the identity quaternion (0, 0, 0, 1).
            transformInfoData["ScaleX"] = 1;
            transformInfoData["ScaleY"] = 1;
            transformInfoData["ScaleZ"] = 1;
            transformInfoData["RotateX"] = 0;
            transformInfoData["RotateY"] = 0;
            transformInfoData["RotateZ"] = 0;
            transformInfoData["RotateW"] = 1;
        }
    }
}
