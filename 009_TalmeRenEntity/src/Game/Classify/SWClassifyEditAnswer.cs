/*
 * A plain editable answer with an Id, a QuestionId and its text, all unchecked auto-properties.
 */
using System;

namespace TalmeRen.Entity.Game.Classify
{
    public class SWClassifyEditAnswer
    {
        public Guid Id { get; set; }

        public Guid QuestionId { get; set; }

        public string StrContent { get; set; }
    }
}
