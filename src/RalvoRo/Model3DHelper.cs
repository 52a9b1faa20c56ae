/*
 * Creates the 3D object for a piece of equipment. It looks up the template by the unit's type key,
 * registers new equipment through EquipmentListDataControl, then fetches the resulting game object
 * by its id and places it under the given parent.
 */
using RalvoRo.UI;
using UnityEngine;

namespace RalvoRo
{
    public class Model3DHelper
    {
        /// <summary>
        /// 创建装备的3d模拟
        /// </summary>
        /// <param name="unit">装备数据，主要是type="key"id="Guid"</param>
        /// <param name="parent">要创建的游戏对象的父物体</param>
        /// <param name="objGuid">返回的装备数据的唯一id</param>
        /// <returns></returns>
        public static GameObject CreateLabObject3DModel(LabObjUnit unit, Transform parent,out string objGuid)
        {
            //1.通过装备key获取装备的标准数据类
            EquipTemplateInstance stdData = LabModelInstance.Instance.sceneModelInstance.equipmentTemplateModelInstance.GetEquipTemplateInstance(unit.type);
            // An unknown key logs an error and returns null, with objGuid set to null.
            if (stdData == null)
            {
                UnityEngine.Debug.LogError("the key is not find !!!");
                objGuid = null;
                return null;
            }
            //2.用key初始化一个装备类，在装备池中产生一个装备数据类
            objGuid = EquipmentListDataControl.CreateLabObject(unit.type, stdData.GUID, true, true);
            GameObject gameObj =  LabObjectManager.Instance.GetLabObjGoByID(objGuid);
            //3.部分显示数据的变换
            gameObj.transform.parent = parent;
            // Reparenting keeps the world scale by changing localScale, so it is reset to one to
            // follow the parent's scale.
            gameObj.transform.localScale = new Vector3(1, 1, 1);
            
            return gameObj;
        }
    }
}
