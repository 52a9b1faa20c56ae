/*
 * Holds a set of strings and two flags as public fields with no behavior of its own. Only
 * bIsProduct has an explicit default, false, and every string starts as null.
 */
using UnityEngine;
using UnityEngine.UI;
using RalvoRo.UI;

namespace RalvoRo
{
    public class DumpDefines
    {
        #region parameters
        public string wsDefaultIcrServiceName;
        public string strDefaultServerId;
        public string sProductName;//产品类型
        public string sProductVersion;//产品的版本
        public string sUserId;
        public string sDumpRootPath;
        public string sLogRootPath;
        public string strGetSession;
        public string strUploadDumpInfo;
        public string strCSHost;
        public string strCSHostBeta;
        public string strIcrServer;
        public string strIcrServerBeat;
        public bool bNeedAuth;
        public bool bIsProduct = false;
        #endregion 
    }
}
