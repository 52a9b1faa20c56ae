/*
 * Holds a pinYinName string paired with an integer equipId; it has no behavior.
 */
using UnityEngine;
using UnityEngine.UI;

namespace RalvoRo
{
    /// <summary>
    /// 装置
    /// </summary>
    public class EffectEquipItem
    {
        public string pinYinName;
        public int equipId;
    }
}
