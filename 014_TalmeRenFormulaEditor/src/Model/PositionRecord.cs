/*
 * Serializable node holding a content string and a link to a father record of the same type.
 */
using System;

namespace TalmeRen.FormulaEditor.Model
{
    /// <summary>
    /// 位置记录
    /// </summary>
    [Serializable]
    public class PositionRecord
    {
        public string content { get; set; }

        public PositionRecord father { get; set; }

    }
}
