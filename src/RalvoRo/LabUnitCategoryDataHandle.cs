/*
 * Turns downloaded lab object packages into LabObjUnit entries and replaces the contents of
 * AppData.LabObjUnitManager with them. UpdateLabObjUnitFile walks the server response list and
 * skips entries with no name or a VLab or VComponent prefix. For each remaining entry it reads the
 * describe file beside its DescribeFilePath, converts the parsed LabObjZip, and collects the unit
 * and its category. SaveUnitFile then clears the manager and adds the collected units. Along the
 * way, AddIfHigh2Player appends the name of each package whose version is above the player's
 * module version to a comma-separated string handed back through a ref argument.
 */
using System;
using System.Collections.Generic;
using System.IO;
using RalvoRo.LabFramework;
using VLabObjDownLoad;

namespace RalvoRo
{
    public class LabUnitCategoryDataHandle
    {
        /// <summary>
        /// 遍历目录，解析describe.xml文件。更新全局变量LabObjUnitManager
        /// </summary>
        /// <param name="download"></param>
        public void UpdateLabObjUnitFile(LabObjDownLoad download, ref string objHighVersion)
        {
            // Reset first so the string lists only packages from this run.
            objHighVersion = "";
            List<LabObjUnit> unitList = new List<LabObjUnit>();
            var categoryList = new List<string>();
            // With a null response list nothing is saved, so the manager keeps its previous units
            // instead of being cleared.
            if (download.ServerResponseList != null)
            {
                foreach (var labObjZip in download.ServerResponseList)
                {
                    // An exception for one package is logged and skips only that package; the rest
                    // are still processed and saved.
                    try
                    {
                        //报到给服务器的数据中可能含有 vlab或者componentpacker开头的数据,需要跳过
                        if (string.IsNullOrEmpty(labObjZip.Name)
                            || labObjZip.Name.StartsWith("VLab")
                            || labObjZip.Name.StartsWith("VComponent"))
                        {
                            continue;
                        }

                        //创建器材目录 + 器材文件名 + LabConstants.LabConfigSuffix 得到describe文件路径
                        var describeFile = labObjZip.DescribeFilePath + LabConstants.LabConfigSuffix;
                        if (!File.Exists(describeFile))
                        {
                            continue;
                        }
                        //解析describe文件得到LabObjZip信息
                        var objZip = LabObjDownLoad.GetObjZipFromDescribeFile(describeFile);

                        if (null == objZip)
                        {
                            continue;
                        }
                        //将LabObjZip信息转换为LabObjUnit，更新本地缓存
                        var objUnit = LabObjZipToLabObjUnit(objZip);
                        if(null == objUnit)
                        {
                            continue;
                        }
                        unitList.Add(objUnit);
                        // Only packages that produced a unit are checked for a newer version.
                        AddIfHigh2Player(objZip, ref objHighVersion);

                        //添加目录类型
                        if (!string.IsNullOrEmpty(objZip.Category))
                        {
                            categoryList.Add(objZip.Category);
                        }
                    }
                    catch (Exception ex)
                    {
                        U3DUtil.LogEngineError("[UpdateLabObjUnitFile]  exception " + ex.Message);
                        continue;
                    }
                }
                // This runs even when every package was skipped, so such a response leaves the
                // manager empty.
                SaveUnitFile(unitList);
                SaveCategory(categoryList);
            }
            else
            {
                U3DUtil.LogEngineError("[UpdateLabObjUnitFile] ServerResponseList is null");
            }
        }

        
        /// <summary>
        /// 将新版LabObjzip转换为老版转换为LabObjUnit,通用获得物品列表根据此方法进行转换
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public LabObjUnit LabObjZipToLabObjUnit(LabObjZip obj)
        {
            if (null == obj)
            {
                return null;
            }

            var objUnit = new LabObjUnit
            {
                ResourceName = obj.Name,
                Introduce = obj.objIntroduct,
                
                Name = obj.LabObjName,
                type = obj.ID,
                LuaAgent = obj.LuaAgent,
                NumberName = obj.NumberName,
                IsDrug = obj.IsDrug,
                DrugInfo = obj.DrugInfo
            };
            return objUnit;
        }
        /// <summary>
        /// Null items are skipped; highVersion gets the names of the packages newer than the player.
        /// </summary>
        public List<LabObjUnit> LabObjZipToLabObjUnit(List<LabObjZip> objList, ref string highVersion)
        {
            // A null list gives an empty list, never null. Unlike UpdateLabObjUnitFile,
            // highVersion is not reset here, so names are appended to whatever it already holds.
            List<LabObjUnit> unitList = new List<LabObjUnit>();
            if (null == objList)
            {
                return unitList;
            }
            foreach (var obj in objList)
            {
                if (null == obj)
                {
                    continue;
                }

                var objUnit = LabObjZipToLabObjUnit(obj);
                if(null == objUnit)
                {
                    continue;
                }

                unitList.Add(objUnit);
                AddIfHigh2Player(obj, ref highVersion);
            }
            return unitList;
        }

        private void AddIfHigh2Player(LabObjZip obj, ref string highVersion)
        {
            if (CheckObjVersionHigh2Player(Singleton<AppConfig>.Instance.GetVModuleVersion(), obj.LabObjVersion))
            {
                // A comma goes in only between names: starting from "", packages A then B give "A"
                // and then "A,B".
                highVersion += (string.IsNullOrEmpty(highVersion) ? "" : ",") + obj.LabObjName;
            }
        }

        /// <summary>
        /// 比较Lab Obj 的版本号
        /// </summary>
        /// <param name="curVersionStr">本地版本号</param>
        /// <param name="serverVersionStr">服务器版本号</param>
        public bool CheckObjVersionHigh2Player(string curVersionStr, string serverVersionStr)
        {
            // If either version string is empty the result is false, so a package without a
            // version is never reported as newer.
            if (string.IsNullOrEmpty(curVersionStr) || string.IsNullOrEmpty(serverVersionStr))
            {
                return false;
            }

            // System.Version compares part by part as numbers, so "1.2.10" is above "1.2.9".
            // Missing parts count as -1, so "1.2.0" is above "1.2". Text that is not in
            // dotted-number form throws; inside UpdateLabObjUnitFile that is caught and skips the
            // package.
            Version curVersion = new Version(curVersionStr);
            Version serverVersion = new Version(serverVersionStr);

            if (serverVersion > curVersion)
            {
                return true;
            }
            return false;
        }

        //下载资源更新更新标准物品目录
        public void SaveUnitFile(List<LabObjUnit> PickedLabObjZip)
        {
            if (null == PickedLabObjZip)
            {
                return;
            }
            // Clearing before adding makes this a replace, not a merge; a null list returns before
            // the clear and keeps the old entries.
            AppData.LabObjUnitManager.Clear();
            foreach (LabObjUnit tmpUnit in PickedLabObjZip)
            {
                if (null == tmpUnit)
                {
                    continue;
                }
                AppData.LabObjUnitManager.AddObjUnit(tmpUnit);
            }
            
        }

        /// <summary>
        /// 保存目录
        /// </summary>
        private void SaveCategory(List<string> Categorys)
        {
        }
    }
}
