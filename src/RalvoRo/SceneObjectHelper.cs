/*
 * Deletes lab objects on behalf of script code. The object manager destroys them and returns the
 * ids it removed; the editor is told of those ids, and each id's library data is updated. With
 * deleteGroupObjects set, related objects are deleted too, but only one level deep, because they
 * are deleted with the flag off.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System;
using VLabObjectMgr;
namespace RalvoRo
{
    /// <summary>
    /// 脚本部分使用的接口
    /// </summary>
    public static class SceneObjectHelper
    {
        public static void DeleteLabObject(string objectId, bool deleteGroupObjects)
        {
            if (string.IsNullOrEmpty(objectId))
            {
                return;
            }
            // Only the ids returned here go on to the data cleanup; an empty result stops there.
            string[] ids = VLabObjectMgrForLua.Instance.DestroyLabObject(new string[] { objectId });
            DeleteLabObjectData(ids, deleteGroupObjects);
        }
        public static void DeleteLabObjectData(string[] ids, bool deleteGroupObjects)
        {
            if (ids==null || ids.Length==0)
            {
                return;
            }
            MonoSingleton<VLabEditor>.Instance.OnEquipmentDelete(ids); 
            foreach (string objId in ids)
            {
                if (deleteGroupObjects)
                {
                    ClearRelation(objId);
                }  
                LabModelInstance.Instance.sceneModelInstance.equipObjectModelInstance.UpdateLibDataByLabObj(
                    null, "LabObjDelete", objId);
            }
        }
        public static void ClearRelation( string objectId)
        {
            List<String> relationIds = LabModelInstance.Instance.sceneModelInstance.equipObjectModelInstance.GetDeleteGroupObjects(objectId);
            if (relationIds != null)
            {
                foreach (String id in relationIds)
                {
                    DeleteLabObject(id, false);
                }
            }
        }
    }
}
