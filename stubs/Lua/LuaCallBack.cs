// Stand-in for the Lua runtime's callbacks into the player: the Lua side sets these delegates to hear of objects
// the player makes; in the editor it also names the lab file.
using System;
using UnityEngine;

namespace RalvoRo
{
    public class LuaCallBack : MonoSingleton<LuaCallBack>
    {
        public Action<string, GameObject> LuaCreateLabObjCallBack;
        public Action<string, string, string> LuaCreateLabObjInfoCallBack;
        public Action<string, string, string, Action<string>> LuaCreateLabObjAndSlaveObjCallBack;
        public Action LuaLoadElementCallBack;
        public string LabFilePath = "";

        public string GetLabFilePath() => LabFilePath;
    }
}
